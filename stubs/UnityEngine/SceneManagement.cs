// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.AsyncOperation): a build list of scenes the host registers as code, loaded single or additive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is exposed. Unity's AsyncOperation also has progress, priority and
    /// allowSceneActivation, and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int m_Index;
        internal SceneManagement.LoadSceneMode m_Mode;
        internal int m_Frame;
        public bool isDone { get; internal set; }
    }

}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.Loaded Data { get { return SceneManager.Find(m_Handle); } }

        public string name { get { return Data?.name; } }
        public int buildIndex { get { return Data?.buildIndex ?? -1; } }
        public bool isLoaded { get { return Data != null; } }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal class Loaded { public int handle; public string name; public int buildIndex; }

        internal const int DontDestroyScene = -1;
        static readonly List<(string name, Action build)> s_Build = new List<(string, Action)>();
        static readonly List<Loaded> s_Loaded = new List<Loaded>();
        static readonly List<(int index, LoadSceneMode mode)> s_Pending = new List<(int, LoadSceneMode)>();
        static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        static int s_NextHandle = 1, s_Active, s_Building;
        internal static bool InFrame;

        static SceneManager() { Clear(); }

        internal static void Clear()
        {
            s_Build.Clear(); s_Loaded.Clear(); s_Pending.Clear(); s_Async.Clear();
            s_Building = 0; InFrame = false;
            // Before any scene loads, objects belong to an untitled scene, as in an empty editor scene.
            var untitled = new Loaded { handle = s_NextHandle++, name = "", buildIndex = -1 };
            s_Loaded.Add(untitled);
            s_Active = untitled.handle;
        }

        internal static void AddToBuild(string name, Action build) { s_Build.Add((name, build)); }
        internal static Loaded Find(int handle) { return s_Loaded.FirstOrDefault(s => s.handle == handle); }
        internal static int CreationScene { get { return s_Building != 0 ? s_Building : s_Active; } }
        internal static int LoadedCount { get { return s_Loaded.Count(s => s.buildIndex >= 0); } }

        public static int sceneCountInBuildSettings { get { return s_Build.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static Scene GetSceneByName(string name)
        {
            var s = s_Loaded.FirstOrDefault(l => l.name == name);
            return new Scene(s?.handle ?? 0);
        }

        static int IndexOf(string name)
        {
            int i = s_Build.FindIndex(b => b.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }
        static bool Valid(int index)
        {
            if (index >= 0 && index < s_Build.Count) return true;
            Debug.LogError("Cannot load scene: Invalid scene build index " + index + ".");
            return false;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(IndexOf(sceneName), mode, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneBuildIndex, mode, true); }
        static void LoadScene(int index, LoadSceneMode mode, bool report)
        {
            if (index < 0 && !report || !Valid(index)) return;
            // Inside a frame the load happens at the frame's end, as in Unity; between frames at once.
            if (InFrame) s_Pending.Add((index, mode)); else Load(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(IndexOf(sceneName), mode, false); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(sceneBuildIndex, mode, true); }
        static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode, bool report)
        {
            if (index < 0 && !report || !Valid(index)) return null;
            var op = new AsyncOperation { m_Index = index, m_Mode = mode, m_Frame = Time.frameCount };
            s_Async.Add(op);
            return op;
        }

        // Async loads finish on a later frame than the one that asked.
        internal static void RunAsyncLoads()
        {
            foreach (var op in s_Async.ToList())
            {
                // An async load here always finishes on the first frame after the request. Unity's
                // loads can take several frames and can be held back by allowSceneActivation.
                if (op.m_Frame >= Time.frameCount) continue;
                s_Async.Remove(op);
                Load(op.m_Index, op.m_Mode);
                op.isDone = true;
            }
        }

        internal static void RunPendingLoads()
        {
            var pending = s_Pending.ToList();
            s_Pending.Clear();
            foreach (var (index, mode) in pending) Load(index, mode);
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                EngineHost.UnloadAllBut(DontDestroyScene);
                s_Loaded.Clear();
                Time.LevelLoaded();
            }
            var scene = new Loaded { handle = s_NextHandle++, name = s_Build[index].name, buildIndex = index };
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single) s_Active = scene.handle;
            s_Building = scene.handle;
            try { EngineHost.BuildScene(scene.handle, s_Build[index].build); }
            finally { s_Building = 0; }
            if (mode == LoadSceneMode.Single) EngineHost.SendAll("OnLevelWasLoaded", index);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Input, UnityEngine.KeyCode): keys, buttons, axes and mouse the host sets (Set* are stand-in only); Down holds for the frame after a change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, F = 102, U = 117
    }

    public static class Input
    {
        // Held now (as the host set it), during the frame before the last one, during the last (or current) frame.
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Before = new HashSet<string>(), s_Frame = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
        public static void SetButton(string buttonName, bool down) { Set("button:" + buttonName, down); }
        public static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
        public static void SetAxisRaw(string axisName, float value) { s_Axes[axisName] = value; }
        static void Set(string id, bool down) { if (down) s_Held.Add(id); else s_Held.Remove(id); }

        static bool Held(string id) { return s_Frame.Contains(id); }
        static bool Down(string id) { return s_Frame.Contains(id) && !s_Before.Contains(id); }

        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        public static bool GetButton(string buttonName) { return Held("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return Down("button:" + buttonName); }
        public static bool GetMouseButton(int button) { return Held("mouse:" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
        public static float GetAxisRaw(string axisName) { return s_Axes.TryGetValue(axisName, out var v) ? v : 0f; }

        internal static void BeginFrame() { s_Before.Clear(); s_Before.UnionWith(s_Frame); s_Frame.Clear(); s_Frame.UnionWith(s_Held); }
        internal static void Clear() { s_Held.Clear(); s_Before.Clear(); s_Frame.Clear(); s_Axes.Clear(); mousePosition = Vector3.zero; }
    }
}

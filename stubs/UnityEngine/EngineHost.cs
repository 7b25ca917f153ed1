// Stand-in for the Unity engine's player loop (stand-in only, not Unity API): the host boots, steps frames and resets; messages, cloning and destroying live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object obj, double at)> s_Destroys = new List<(Object, double)>();
        static readonly List<(MonoBehaviour owner, string method, double at)> s_Invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int s_Suspend; // while above zero (a scene or clone is being built) no message is sent
        static bool s_Booted;

        /// <summary>Every exception a script threw inside a message, coroutine or delayed call (Unity logs and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs every static [RuntimeInitializeOnLoadMethod] once; loads build scene 0 (if any and none is loaded) between the BeforeSceneLoad and AfterSceneLoad ones.</summary>
        public static void Boot()
        {
            if (s_Booted) return;
            s_Booted = true;
            var methods = Assemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(x => x.a != null).ToList();
            foreach (var x in methods.Where(x => x.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)) Guard(() => x.m.Invoke(null, null));
            if (SceneManager.sceneCountInBuildSettings > 0 && SceneManager.LoadedCount == 0) SceneManager.LoadScene(0);
            foreach (var x in methods.Where(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad)) Guard(() => x.m.Invoke(null, null));
        }

        internal static IEnumerable<Assembly> Assemblies()
        {
            // The loaded assemblies that use the engine, and (until none is new) the ones they reference.
            string engine = typeof(Object).Assembly.GetName().Name;
            Func<Assembly, bool> usesEngine = a => a.GetReferencedAssemblies().Any(r => r.Name == engine);
            var all = AppDomain.CurrentDomain.GetAssemblies().ToList();
            for (int i = 0; i < all.Count; i++)
                if (usesEngine(all[i]))
                    foreach (var name in all[i].GetReferencedAssemblies())
                        if (!all.Any(a => a.GetName().Name == name.Name)) try { all.Add(Assembly.Load(name)); } catch (Exception) { }
            return all.Where(a => a == typeof(Object).Assembly || usesEngine(a));
        }

        /// <summary>Registers a build-list scene (index = order added); build creates its GameObjects when it loads.</summary>
        public static void AddScene(string name, Action build) { SceneManager.AddToBuild(name, build); }

        /// <summary>Steps frames until that much real time has passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            double end = Time.s_Real + seconds - 1e-6;
            while (Time.s_Real < end) Step(dt);
        }

        /// <summary>One frame: time, async loads, Start, FixedUpdate, Update, delayed calls, coroutines, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Step(float dt = 0.02f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            SceneManager.InFrame = true;
            try
            {
                SceneManager.RunAsyncLoads();
                Broadcast("Start", c => !c.m_Started, c => c.m_Started = true);
                Time.RunFixed(() => Broadcast("FixedUpdate", c => c.m_Started));
                Broadcast("Update", c => c.m_Started);
                foreach (var inv in s_Invokes.Where(i => Time.Reached(i.at)).ToList())
                {
                    s_Invokes.Remove(inv);
                    if (inv.owner) Call(inv.owner, inv.method, null, out bool found);
                }
                Coroutines.Advance(false);
                Broadcast("LateUpdate", c => c.m_Started);
                Coroutines.Advance(true);
                foreach (var d in s_Destroys.Where(d => Time.Reached(d.at)).ToList()) { s_Destroys.Remove(d); if (d.obj) DestroyNow(d.obj); }
            }
            finally { SceneManager.InFrame = false; }
            SceneManager.RunPendingLoads();
        }

        /// <summary>Destroys everything and clears scenes, time, input, PlayerPrefs, logs and each stand-in's recorded state (every static HostReset method in the stand-in assembly).</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Destroys.Clear(); s_Invokes.Clear(); Exceptions.Clear();
            Coroutines.Clear();
            s_Suspend = 0; s_Booted = false;
            Time.Clear(); Input.Clear(); PlayerPrefs.DeleteAll(); Debug.Lines.Clear(); Application.Clear(); SceneManager.Clear();
            foreach (var t in typeof(Object).Assembly.GetTypes())
            {
                var m = t.GetMethod("HostReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null && !t.ContainsGenericParameters) m.Invoke(null, null);
            }
        }

        // ---- registry ----
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static List<GameObject> Objects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            var gos = Objects().Where(g => includeInactive || g.activeInHierarchy);
            if (type.IsAssignableFrom(typeof(GameObject))) return gos;
            return gos.SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        }

        // ---- messages ----
        static bool On(Component c) { return !(c is Behaviour b) || b.m_Enabled; }

        static void Broadcast(string message, Func<Component, bool> when, Action<Component> before = null)
        {
            foreach (var go in Objects())
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !c.m_Live || !when(c) || !go.activeInHierarchy) continue;
                    before?.Invoke(c);
                    Send(c, message);
                }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
            return s_Methods[key] = found;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        /// <summary>Calls the named method (any visibility, base classes too) with value if it takes one argument.</summary>
        internal static object Call(Component c, string name, object value, out bool found)
        {
            // If no value is given and only a one-parameter method exists, it is still called,
            // with null as its argument (or the default for a value-type parameter). Unity instead
            // reports that the function requires a parameter and does not call it.
            var m = (value != null ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0) ?? Find(c.GetType(), name, 1);
            found = m != null;
            object result = null;
            if (m != null) Guard(() => result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }));
            return result;
        }

        internal static void Send(Component c, string name, object value = null) { Call(c, name, value, out bool found); }

        internal static bool Message(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
                if (!c.m_Destroyed) { Call(c, name, value, out bool found); received |= found; }
            return received;
        }

        // ---- life cycle ----
        static void Wake(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
            if (!c.m_Live && On(c) && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) { c.m_Live = true; Send(c, "OnEnable"); }
        }

        static void Sleep(Component c)
        {
            if (!c.m_Live) return;
            c.m_Live = false;
            Send(c, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (s_Suspend > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) Wake(c);
        }

        internal static void Added(Component c) { if (s_Suspend == 0 && c.m_GameObject.activeInHierarchy) Wake(c); }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_Suspend > 0 || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b); else Sleep(b);
        }

        internal static List<(GameObject go, bool active)> Snapshot(GameObject go)
        {
            return go.SelfAndDescendants(true).Select(g => (g, g.activeInHierarchy)).ToList();
        }

        internal static void ActiveChanged(List<(GameObject go, bool active)> before)
        {
            foreach (var (go, was) in before)
            {
                if (go.activeInHierarchy == was || go.m_Destroyed) continue;
                if (was) { Coroutines.Stop(go); foreach (var c in go.m_Components.ToArray()) Sleep(c); }
                else Activate(go);
            }
        }

        internal static void ScheduleDestroy(Object obj, double at) { s_Destroys.Add((obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.SelfAndDescendants(true).ToList();
                foreach (var g in all) { Coroutines.Stop(g); foreach (var c in g.m_Components.ToArray()) Sleep(c); }
                foreach (var g in all) foreach (var c in g.m_Components.ToArray()) End(c);
                foreach (var g in all) g.m_Destroyed = true;
                go.transform.Unparent();
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                Sleep(c);
                End(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void End(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) Send(c, "OnDestroy");
            c.m_Destroyed = true;
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { s_Invokes.Add((owner, method, Time.s_Time + delay)); }

        // ---- scenes ----
        internal static void BuildScene(int handle, Action build)
        {
            s_Suspend++;
            try { Guard(build); }
            finally { s_Suspend--; }
            foreach (var go in Objects().Where(g => g.m_Scene == handle)) Activate(go);
        }

        internal static void SendAll(string message, object value)
        {
            foreach (var go in Objects().Where(g => g.activeInHierarchy))
                foreach (var c in go.m_Components.ToArray())
                    if (c.m_Live && !c.m_Destroyed) Send(c, message, value);
        }

        internal static void UnloadAllBut(int keepScene)
        {
            foreach (var go in Objects().Where(g => g.transform.parent == null && g.m_Scene != keepScene)) DestroyNow(go);
            s_Destroys.RemoveAll(d => !d.obj);
        }

        // ---- cloning ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                copy.m_Name = so.m_Name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            s_Suspend++;
            try
            {
                root = Shell(srcGo, map);
                foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map, 0);
                root.m_Name = srcGo.m_Name + "(Clone)";
                // Without a place or parent the clone takes the original's place in the world.
                if (parent != null) root.transform.SetParent(parent, false);
                else if (!position.HasValue) { position = srcGo.transform.position; rotation = srcGo.transform.rotation; }
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            }
            finally { s_Suspend--; }
            foreach (var g in root.SelfAndDescendants(true).ToList()) Activate(g);
            return map[original];
        }

        static GameObject Shell(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.m_Components) if (!(c is Transform) && !c.m_Destroyed) map[c] = go.AddSilently(c.GetType());
            foreach (var child in st.m_Children) Shell(child.m_GameObject, map).transform.SetParent(t, false);
            return go;
        }

        static readonly Type[] s_Core = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true; // the engine keeps all of its own state
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !s_Core.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (depth > 8) return v;
            var type = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            // Unity does not serialize Dictionary fields, so its clone keeps whatever its own
            // initializer gave. This stub copies the entries into a new dictionary, keeping the
            // same keys and cloning each value.
            if (v is IDictionary dict && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CloneValue(e.Value, map, depth + 1);
                return copy;
            }
            bool own = type.Assembly == typeof(Object).Assembly || type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
            if (own && !(v is IEnumerable))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            // Any other reference value, such as a public field whose class lacks [Serializable],
            // is shared with the original. Unity does not serialize such a field, so its clone
            // keeps the value the new component's own initializer gave.
            return v;
        }
    }
}

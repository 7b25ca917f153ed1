// Stand-in for the Unity engine (UnityEngine.Object): names, destroy, instantiate and finding, with destroyed objects comparing equal to null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { var c = this as Component; return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            EngineHost.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineHost.DestroyNow(obj); }
        /// <summary>
        /// Unity only accepts root objects (or components on them) and warns for any other object;
        /// this stub raises no warning and instead moves the root of the object's hierarchy into
        /// the kept scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return EngineHost.Clone(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return EngineHost.FindAll(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.FindAll(typeof(T), false).Cast<T>().ToArray(); }
    }
}

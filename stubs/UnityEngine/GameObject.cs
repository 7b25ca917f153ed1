// Stand-in for the Unity engine (UnityEngine.GameObject): active state, tag, layer, components, finding by name and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal int m_Scene;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            m_Scene = SceneManagement.SceneManager.CreationScene;
            m_Transform = new Transform();
            Attach(m_Transform);
            EngineHost.Register(this);
            foreach (var t in components) AddComponent(t);
        }


        void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Unity refuses a tag that is not defined in the project's tag list; this setter takes any
        /// string.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Unity only accepts a layer from 0 to 31; this setter stores any int.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.parent) if (!t.m_GameObject.m_ActiveSelf) return false; return !m_Destroyed; }
        }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_Transform.root.m_GameObject.m_Scene); } }
        /// <summary>
        /// Unity reports an error for a tag that is not defined; here the strings are only
        /// compared, so such a tag simply gives false.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var before = EngineHost.Snapshot(this);
            m_ActiveSelf = value;
            EngineHost.ActiveChanged(before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            var c = AddSilently(type);
            EngineHost.Added(c);
            return c;
        }
        // Adds a component without any message (for clones, whose messages come once the whole hierarchy exists).
        internal Component AddSilently(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        IEnumerable<Component> Live() { return m_Components.Where(c => !c.m_Destroyed); }
        public T GetComponent<T>() { return Live().OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return Live().FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return Live().OfType<T>().ToArray(); }

        // This object first, then its children depth first; inactive ones only when asked.
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var go in child.m_GameObject.SelfAndDescendants(includeInactive)) yield return go;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return SelfAndDescendants(includeInactive).SelectMany(g => g.Live().OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && EngineHost.Message(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // A name, or a path "a/b" from a root object; over active objects only.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            if (rooted) parts = parts.Skip(1).ToArray();
            foreach (var go in EngineHost.Objects())
            {
                if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.m_GameObject.m_Name == parts[i]; }
                if (match && (!rooted || t.parent == null)) return go;
            }
            return null;
        }
    }
}

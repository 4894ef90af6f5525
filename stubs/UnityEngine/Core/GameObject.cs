// Stand-in for Unity's UnityEngine.GameObject (engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool keepOnLoad;
        internal Func<GameObject> prefabBuilder;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineLoop.assetMode;
            transform = new Transform();
            Attach(transform);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when a tag not defined
        /// in the project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this);
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t)
            {
                ReplaceTransform(t);
                return t;
            }
            Attach(c);
            EngineLoop.Added(c);
            return c;
        }

        // A RectTransform (or other Transform subclass) takes the plain Transform's place, keeping pose and hierarchy.
        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.owner = this;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            transform = t;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !b.enabled) continue;
                EngineLoop.Call(c, methodName, value, true);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EngineLoop.objects.ToArray())
                {
                    if (root.transform.parent is null && root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                return null;
            }
            return EngineLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that no active object carries gives null in this stub, even a tag never defined,
        /// unlike Unity, which throws for a tag not defined in the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}

// Stand-in for Unity's UnityEngine.Object and HideFlags (engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed, destroyPending;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        public static Object Instantiate(Object original) => EngineLoop.Instantiate(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineLoop.Instantiate(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Instantiate(original, false, default, default);

        public static void Destroy(Object obj) => EngineLoop.Destroy(obj);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DestroyObject(Object obj) => EngineLoop.Destroy(obj);

        /// <summary>
        /// For a child object this stub marks its root to survive loading, while Unity only logs a
        /// warning and leaves a non-root object unaffected.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>
        /// Only GameObjects known to EngineLoop and their components are searched in this stub, so
        /// other Object kinds such as ScriptableObject instances are never returned, unlike in
        /// Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        static bool Alive(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }
}

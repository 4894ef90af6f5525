// Stand-in for Unity's UnityEngine.Transform (engine stand-in, not Unity's code): a real hierarchy with pose math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos, scale = Vector3.one;
        Quaternion rot = Quaternion.identity;
        Transform parentT;

        protected internal Transform() { }

        internal void CopyFrom(Transform old)
        {
            pos = old.pos;
            rot = old.rot;
            scale = old.scale;
            parentT = old.parentT;
            if (parentT is not null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentT = this;
        }

        public bool hasChanged { get; set; } = true;

        void Changed()
        {
            hasChanged = true;
            foreach (Transform c in children) c.Changed();
        }

        public Vector3 localPosition { get => pos; set { pos = value; Changed(); } }
        public Quaternion localRotation { get => rot; set { rot = value; Changed(); } }
        public Vector3 localScale { get => scale; set { scale = value; Changed(); } }

        public Vector3 position
        {
            get => parentT is null ? pos : parentT.TransformPoint(pos);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? rot : parentT.rotation * rot;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT is null ? scale : Vector3.Scale(parentT.lossyScale, scale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(pos, rot, scale);
                return parentT is null ? local : parentT.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 inv = Matrix4x4.Scale(new Vector3(Inv(scale.x), Inv(scale.y), Inv(scale.z)))
                    * Matrix4x4.Rotate(Quaternion.Inverse(rot)) * Matrix4x4.Translate(-pos);
                return parentT is null ? inv : inv * parentT.worldToLocalMatrix;
            }
        }

        static float Inv(float f) => f == 0 ? 0 : 1 / f;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT || (p is not null && p.IsChildOf(this))) return;
            bool wasActive = owner.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                scale = new Vector3(ws.x * Inv(ps.x), ws.y * Inv(ps.y), ws.z * Inv(ps.z));
            }
            Changed();
            if (wasActive != owner.activeInHierarchy) EngineLoop.ActiveChanged(owner);
        }

        internal void Detach()
        {
            parentT?.children.Remove(this);
            parentT = null;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t is not null; t = t.parentT) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) => Find(path);

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        /// <summary>
        /// Enumerates a copy of the child list taken at the start, so reparenting inside a foreach
        /// neither skips nor repeats a child; Unity's enumerator reads the live children by index
        /// on each step.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}

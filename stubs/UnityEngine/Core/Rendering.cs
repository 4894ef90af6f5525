// Stand-in for Unity's Renderer, MeshRenderer, MeshFilter, Mesh and Material (engine stand-in, not Unity's code); they keep what code sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };
        int layerId;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        /// <summary>
        /// Reading material returns the shared instance itself here, so a change reaches every
        /// renderer sharing it; Unity's getter first gives this renderer its own copy.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get => layerId; set => layerId = value; }

        public string sortingLayerName
        {
            get => layerId < sortingLayers.Count ? sortingLayers[layerId] : "Default";
            set
            {
                if (!sortingLayers.Contains(value)) sortingLayers.Add(value);
                layerId = sortingLayers.IndexOf(value);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    // Arrays are copied in and out, as Unity does.
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];
        Vector4[] tans = new Vector4[0];
        int[] indices = new int[0];

        public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
        public Vector3[] normals { get => Copy(norms); set => norms = Copy(value); }
        public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
        public Color32[] colors32 { get => Copy(cols); set => cols = Copy(value); }
        public Vector4[] tangents { get => Copy(tans); set => tans = Copy(value); }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public void MarkDynamic() { }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => this.indices = Copy(indices);
        public int[] GetIndices(int submesh) => Copy(indices);
        public void RecalculateBounds() { }
    }

    public class Material : Object
    {
    }
}

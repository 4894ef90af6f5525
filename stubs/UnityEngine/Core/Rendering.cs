// Stand-in for Unity's Renderer, MeshRenderer, MeshFilter, Mesh, Material and Shader (engine stand-in, not Unity's code); they keep what code sets.
using System;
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
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    // Arrays are copied in and out, as Unity does.
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];
        Vector4[] tans = new Vector4[0];
        int[] indices = new int[0];

        public bool isDynamic { get; private set; }
        public int vertexCount => verts.Length;
        public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
        public Vector3[] normals { get => Copy(norms); set => norms = Copy(value); }
        public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
        public Color32[] colors32 { get => Copy(cols); set => cols = Copy(value); }
        public Color[] colors { get => Array.ConvertAll(cols, c => (Color)c); set => cols = Array.ConvertAll(value ?? new Color[0], c => (Color32)c); }
        public Vector4[] tangents { get => Copy(tans); set => tans = Copy(value); }
        public int[] triangles { get => Copy(indices); set => indices = Copy(value); }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public void MarkDynamic() => isDynamic = true;
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => this.indices = Copy(indices);
        public int[] GetIndices(int submesh) => Copy(indices);
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        public void Clear()
        {
            verts = norms = new Vector3[0];
            uvs = new Vector2[0];
            cols = new Color32[0];
            tans = new Vector4[0];
            indices = new int[0];
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}

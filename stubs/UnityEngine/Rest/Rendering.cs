// Stand-in for Unity's SpriteRenderer, SkinnedMeshRenderer, ParticleSystem, TextMesh and Font (engine stand-in,
// not Unity's code). Nothing is drawn: the components keep what is set.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
    }
}

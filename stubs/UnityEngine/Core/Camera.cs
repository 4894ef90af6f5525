// Stand-in for Unity's UnityEngine.Camera and Gizmos (engine stand-in, not Unity's code); nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float? aspectOverride;

        public static Camera main => EngineLoop.objects
            .Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>())
            .FirstOrDefault(c => c is not null && c.enabled);

        public float aspect { get => aspectOverride ?? (float)Screen.width / Screen.height; set => aspectOverride = value; }
        public float orthographicSize { get; set; } = 5f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Gizmos draw nothing here, unlike Unity, which draws them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}

// Stand-in for Unity's Screen, SystemInfo, Rect, Bounds, LayerMask and TextAnchor (engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
        }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string deviceModel { get { return "Stand-in PC"; } }
    }

    // Only passed to Sprite.Create, which keeps no rectangle.
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public bool Contains(Vector3 point)
        {
            return Math.Abs(point.x - center.x) <= size.x / 2f && Math.Abs(point.y - center.y) <= size.y / 2f
                && Math.Abs(point.z - center.z) <= size.z / 2f;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// A fixed table stands in for the project's layer settings that Unity reads; a name not in
        /// it gives -1, as Unity does for an unknown layer.
        /// </summary>
        static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Ball", 8 }, { "Player1", 9 }, { "Player2", 10 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    // The stand-in's own reset of the state kept here (not a Unity API); EngineLoop.Reset calls it.
    internal static class RestState
    {
        internal static void Reset()
        {
            Physics2D.Reset();
            AudioListener.volume = 1f;
            Advertisements.Advertisement.Reset();
            UI.InputField.ResetFocus();
        }
    }
}

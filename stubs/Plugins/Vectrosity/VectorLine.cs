// Stand-in for Vectrosity's VectorLine (plugin stand-in, not the vendor's code): keeps the line, draws nothing.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public Color color;
        public Vector3[] points;

        public static VectorLine SetLine3D(Color color, params Vector3[] points)
        {
            return new VectorLine { color = color, points = points };
        }
    }
}

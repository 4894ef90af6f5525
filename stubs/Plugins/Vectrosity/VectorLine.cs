// Stand-in for Vectrosity's VectorLine (plugin stand-in, not the vendor's code): draws nothing.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public static VectorLine SetLine3D(Color color, params Vector3[] points)
        {
            return new VectorLine();
        }
    }
}

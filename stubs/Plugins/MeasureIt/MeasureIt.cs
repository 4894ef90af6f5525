// Stand-in for the MeasureIt profiling plugin (plugin stand-in, not the vendor's code): shows nothing.
using UnityEngine;

public class MeasureIt : MonoBehaviour
{
    public static void Set(string key, object value)
    {
    }
}

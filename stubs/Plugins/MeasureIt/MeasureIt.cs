// Stand-in for the MeasureIt profiling plugin (plugin stand-in, not the vendor's code): keeps the last value of each key.
using System.Collections.Generic;
using UnityEngine;

public class MeasureIt : MonoBehaviour
{
    public static Dictionary<string, object> Values = new Dictionary<string, object>();

    public static void Set(string key, object value)
    {
        Values[key] = value;
    }
}

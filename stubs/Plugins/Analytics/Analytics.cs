// Stand-in for the Google Universal Analytics plugin (plugin stand-in, not the vendor's code): logs each hit and keeps it in Hits.
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}

public class GoogleUniversalAnalytics
{
    public List<string> Hits = new List<string>();

    public void sendEventHit(string category, string action, string label, int value)
    {
        string hit = category + "|" + action + "|" + label + "|" + value;
        Hits.Add(hit);
        Debug.Log("Analytics event: " + hit);
    }
}

/*
 * Plain data pairing a name with a speed value.
 */
using UnityEngine;

public class AnimSpeed {

    public string Name;
    public float Speed;
}

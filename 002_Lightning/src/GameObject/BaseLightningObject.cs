/*
 * Declares an empty abstract base that lists a mesh filter and mesh renderer as required
 * components.
 */
using UnityEngine;

namespace Lightning.GameObject
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    abstract class BaseLightningObject
    {

    }
}

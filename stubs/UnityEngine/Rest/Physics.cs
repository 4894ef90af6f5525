// Stand-in for Unity's 2D and 3D physics types (engine stand-in, not Unity's code). No simulation: bodies keep
// the velocity code or host gives them; the host delivers collisions as messages built with the public ctors.
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector2 force)
        {
            // The force turns at once into a velocity change of force times fixedDeltaTime over
            // mass; Unity applies it in the next physics step.
            if (!isKinematic) velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Bounds bounds { get { return new Bounds(transform.position, Extent * 2f); } }

        internal virtual Vector3 Extent { get { return Vector3.zero; } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector3 Extent
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation is ignored, so a rotated box keeps its unrotated extent; Unity's bounds
                // enclose the rotated shape.
                return new Vector3(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f, 0f);
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector3 Extent
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Vector3(r, r, 0f);
            }
        }
    }

    public class Collision2D
    {
        // collider is the other object's collider, otherCollider this object's own, as Unity defines them.
        public Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
    }

    public sealed class PhysicsMaterial2D : Object
    {
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
        }
    }

    public class Collider : Component
    {
    }

    public sealed class SphereCollider : Collider
    {
    }

    public class Collision
    {
        /// <summary>
        /// Always null here, since nothing sets it; Unity fills it with the contact points.
        /// </summary>
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        public Collider otherCollider { get; }
    }

    public sealed class Cloth : Component
    {
        public ClothSphereColliderPair[] sphereColliders { get; set; }
    }

    public struct ClothSphereColliderPair
    {
        public ClothSphereColliderPair(SphereCollider a) { first = a; }

        public SphereCollider first { get; set; }
    }
}

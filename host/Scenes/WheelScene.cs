// Host scene builder: the prize wheel.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void PrizeWheelScene()
    {
        MainCamera();
        // The wheel is a Rigidbody2D, and the poles and slices are made its children, so they turn
        // with it.
        var wheel = Obj<Rigidbody2D>("Wheel");
        var arrow = Obj<WheelArrow>("WheelArrow");
        // The arrow sits at y 110; the poles are placed 100 from the wheel's origin.
        arrow.transform.position = new Vector3(0f, 110f, 0f);
        arrow.gameObject.AddComponent<BoxCollider2D>();
        arrow.Poles = new Transform[8];
        var screen = Obj<PrizeWheelScreen>("PrizeWheelScreen");
        screen.Slices = new WheelSlice[8];
        // Clockwise from the top, so slice i (between poles i and i+1) is under the arrow while the
        // wheel is turned i*45 to i*45+45 degrees.
        for (int i = 0; i < 8; i++)
        {
            arrow.Poles[i] = Obj<CircleCollider2D>("Pole" + i, wheel.transform).transform;
            // Turning (0, 100) by -i*45 degrees about z goes clockwise: pole 0 is at (0, 100),
            // pole 1 near (70.7, 70.7) and pole 2 at (100, 0).
            arrow.Poles[i].localPosition = Quaternion.Euler(0f, 0f, -i * 45f) * new Vector3(0f, 100f, 0f);
            var slice = screen.Slices[i] = Obj<WheelSlice>("Slice" + i, wheel.transform);
            slice.gameObject.AddComponent<SpriteRenderer>();
            // The extra -22.5 centres slice i between poles i and i+1: slice 0 points at -22.5
            // degrees, halfway to pole 1, and slice 7 lies between pole 7 and pole 0.
            slice.transform.localRotation = Quaternion.Euler(0f, 0f, -i * 45f - 22.5f);
        }
        // WheelOfFortune gets the wheel body and the arrow's transform, and the screen reaches the
        // wheel through it.
        var wof = Obj<WheelOfFortune>("WheelOfFortune");
        wof.TargetWheel = wheel;
        wof.WheelArrow = arrow.transform;
        screen.Wheel = wof;
        TopBarObj();

        var pickup = Obj<CardPickup>("CardPickup");
        // The pickup starts inactive, which hides all its children; Highlighter and Glow are also
        // switched off on their own objects, so activating the pickup alone leaves them hidden.
        pickup.gameObject.SetActive(false);
        pickup.gameObject.AddComponent<Animator>();
        Obj<MeshRenderer>("CardFace", pickup.transform);
        pickup.Highlighter = Obj<ParticleSystem>("Highlighter", pickup.transform);
        pickup.Highlighter.gameObject.SetActive(false);
        pickup.Glow = Obj("Glow", pickup.transform);
        pickup.Glow.SetActive(false);
        pickup.RequiredText = Obj<TMPro.TextMeshPro>("RequiredText", pickup.transform);
        screen.Pickup = pickup;
    }
}

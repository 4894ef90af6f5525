/*
 * Uses a flag to track whether an object tagged Player is inside this trigger. Entry clears the
 * flag and exit sets it.
 */
using UnityEngine;

public class BodyChecker : MonoBehaviour
{
    public Rigidbody2D PlayerBody;
    private bool CanCollide = true;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (CanCollide && coll.tag == "Player") { CanCollide = false; }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (!CanCollide && coll.tag == "Player") { CanCollide = true; }
    }
}

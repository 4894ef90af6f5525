/*
 * Counts touching Floor-tagged colliders so overlapping floors keep the player grounded until the
 * last one is left; OnLanding fires only when the count rises from zero to one.
 */
using System;
using UnityEngine;

// Trigger under a player's feet: grounded while it touches anything tagged "Floor".
public class GroundChecker : MonoBehaviour
{
    public event EventHandler OnLanding;

    private int floorContacts;

    public bool IsGrounded
    {
        get { return floorContacts > 0; }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Floor")
        {
            floorContacts++;
            if (floorContacts == 1 && OnLanding != null)
            {
                OnLanding(this, EventArgs.Empty);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // An exit without a counted enter leaves the count at zero instead of negative.
        if (other.tag == "Floor" && floorContacts > 0)
        {
            floorContacts--;
        }
    }
}

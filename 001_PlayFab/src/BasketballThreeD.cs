/*
 * Looks at each contact point of an ongoing 3D collision and tests whether the other collider has
 * the tag "Net".
 */
using UnityEngine;

public class BasketballThreeD : MonoBehaviour
{
    void OnCollisionStay(Collision collisionInfo)
    {
        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            if (contact.otherCollider.CompareTag("Net"))
            {
            }
        }
    }
}

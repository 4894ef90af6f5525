using UnityEngine;

// Marker that follows the x of its target (a player) along its own height.
public class BallArrow : MonoBehaviour
{
    public Transform Ball;

    void Update()
    {
        if (Ball != null)
        {
            transform.position = new Vector3(Ball.position.x, transform.position.y, transform.position.z);
        }
    }
}

using UnityEngine;

// Freezes this object's Rigidbody2D and later restores the motion it had.
public class Pausable2DObject : MonoBehaviour
{
    private bool isPaused;
    private Vector2 savedVelocity;
    private float savedAngularVelocity;
    private bool savedKinematic;

    private Rigidbody2D _body;
    private Rigidbody2D Body
    {
        get
        {
            if (_body == null)
            {
                _body = GetComponent<Rigidbody2D>();
            }
            return _body;
        }
    }

    // A second pause keeps the motion saved by the first. forceCurState saves the current
    // velocity instead, e.g. the jump-ball toss set while already paused. The body is kinematic
    // then only because of the pause, unless code cleared that, so the saved flag stays.
    public void PausePhysics(bool forceCurState = false)
    {
        if (!isPaused || forceCurState)
        {
            savedVelocity = Body.velocity;
            savedAngularVelocity = Body.angularVelocity;
            savedKinematic = isPaused ? savedKinematic && Body.isKinematic : Body.isKinematic;
        }
        isPaused = true;
        Body.isKinematic = true;
        Body.velocity = Vector2.zero;
        Body.angularVelocity = 0f;
    }

    public void UnpausePhysics()
    {
        if (isPaused)
        {
            isPaused = false;
            Body.isKinematic = savedKinematic;
            Body.velocity = savedVelocity;
            Body.angularVelocity = savedAngularVelocity;
        }
    }
}

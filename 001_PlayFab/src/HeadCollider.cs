/*
 * Keeps a circle collider on the player's animated head. A marker object is parented to the
 * skeleton's Head bone, and every physics step the collider moves to that marker's world position
 * plus an offset. Awake finds the owning Player on the parent and the bone through the parent's
 * "Bone Animation" child, so both must exist. SetTransform sets the marker offset, the collider
 * offset and the radius. The collider is switched off while the ball is over either hoop and
 * switched back on once it leaves.
 */
using UnityEngine;
using SmoothMoves;

public class HeadCollider : MonoBehaviour {

    private Player _player;
    public Player Player
    {
        get { return _player; }
    }
    public Object CenterOfHeadPrefab;

    private Transform headParent;

    /// <summary>
    /// Offset of the marker from the Head bone in bone-local space; it is zero until SetTransform
    /// runs.
    /// </summary>
    private Vector2 vheadOffset;
    /// <summary>
    /// Added to the marker's world position every physics step; Awake resets it to zero.
    /// </summary>
    private Vector2 vColliderOffset;

    
    private float fRadius;

    private CircleCollider2D _theCollider;
    private CircleCollider2D TheCollider
    {
        get
        {
            if (_theCollider == null)
            {
                _theCollider = GetComponent<CircleCollider2D>();
            }
            return _theCollider;
        }
    }

    private Transform _centerOfHead;
    /// <summary>
    /// Created on first access from the prefab, which must instantiate as a GameObject; Awake then
    /// parents it to the bone.
    /// </summary>
    private Transform CenterOfHead
    {
        get
        {
            if (_centerOfHead == null)
            {
                var o = (GameObject)Instantiate(CenterOfHeadPrefab);
                _centerOfHead = o.transform;
            }
            return _centerOfHead;
        }
    }

    /// <summary>
    /// Starts true to match an enabled collider; SetCollidingWithBall keeps the flag and the
    /// collider's enabled state in step.
    /// </summary>
    private bool isCollidingWithBall = true;

    public float BodySpeed { get { return _player.GetComponent<Rigidbody2D>().velocity.magnitude; } }

    void Awake()
    {
        _player = ((GameObject)this.transform.parent.gameObject).GetComponent<Player>();

        var boneAnimation = (BoneAnimation)this.transform.parent.Find("Bone Animation").GetComponent<BoneAnimation>();
		headParent = boneAnimation.GetBoneTransform("Head");
        CenterOfHead.parent = headParent;
        // vheadOffset is still zero here unless SetTransform ran first, so the marker starts on
        // the bone itself.
        CenterOfHead.localPosition = new Vector3(vheadOffset.x, vheadOffset.y, 0);
        CenterOfHead.localRotation = Quaternion.identity;
        vColliderOffset = Vector3.zero;

    }

    public void SetTransform(Vector2 vPos, Vector2 vColliderPos, float fRad)
    {
        vheadOffset = vPos;
        vColliderOffset = vColliderPos;
        fRadius = fRad;

        CircleCollider2D circleColl = GetComponent<CircleCollider2D>();
        circleColl.radius = fRadius;

        CenterOfHead.localPosition = new Vector3(vheadOffset.x, vheadOffset.y, 0);
        transform.localPosition = vColliderOffset;
    }

    void FixedUpdate()
    {
        // Overwrites the world position every physics step, so the localPosition set in
        // SetTransform lasts only until the next step; z is forced to 0.
        transform.position = new Vector3(CenterOfHead.position.x, CenterOfHead.position.y, 0)
                             + new Vector3(vColliderOffset.x, vColliderOffset.y, 0);

        if (GameLogic.Instance != null && GameLogic.Instance.Ball != null)
        {
            if (GameLogic.Instance.Ball.isOverEitherHoop())
            {
                // Only a change of state calls SetCollidingWithBall, so the collider isn't toggled
                // every step.
                if (isCollidingWithBall) SetCollidingWithBall(false);
            }
            else
            {
                if (!isCollidingWithBall) SetCollidingWithBall(true);
            }
        }
    }

    public void SetCollidingWithBall(bool collide)
    {
        TheCollider.enabled = collide;
        isCollidingWithBall = collide;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
    }
}

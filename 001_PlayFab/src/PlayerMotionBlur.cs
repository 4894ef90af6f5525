using UnityEngine;

// Speed-lines effect on a player; shown by switching its object on and off.
public class PlayerMotionBlur : MonoBehaviour
{
}

// Stand-in for Thinksquirrel's Camera Shake component (plugin stand-in, not the vendor's code): shakes nothing.
using UnityEngine;

namespace Thinksquirrel.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        public enum ShakeType { CameraMatrix }

        public void Shake()
        {
        }

        public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale)
        {
        }
    }
}

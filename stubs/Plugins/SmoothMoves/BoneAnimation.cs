// Stand-in for SmoothMoves' bone animation API (plugin stand-in, not the vendor's code).
// A clip plays until another is played or it is stopped, or for its length when it is one of ClipLengths (the
// clips that play once); bones are child transforms found by name. The host fires user triggers with
// FireUserTrigger; a bone collider forwards the trigger messages it gets to its BoneAnimation.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);
    public delegate void ColliderTriggerDelegate(ColliderTriggerEvent triggerEvent);

    public class UserTriggerEvent
    {
        public string tag;
    }

    public class ColliderTriggerEvent
    {
        public enum TRIGGER_TYPE { OnTriggerEnter2D }

        public string tag;
        public TRIGGER_TYPE triggerType;
        public Collider2D otherCollider;
    }

    public class AnimationStateSM
    {
        public float speed = 1f;
    }

    public class AnimationBoneCollider : MonoBehaviour
    {
        public string BoneColliderTag { get; set; }

        void OnTriggerEnter2D(Collider2D other)
        {
            GetComponentInParent<BoneAnimation>().FireColliderTrigger(BoneColliderTag, other);
        }
    }

    public class BoneAnimation : MonoBehaviour
    {
        public Material[] mMaterials = new Material[0];
        public Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
        float clipTime;
        readonly Dictionary<string, AnimationStateSM> states = new Dictionary<string, AnimationStateSM>();
        UserTriggerDelegate userTriggers;
        ColliderTriggerDelegate colliderTriggers;
        string queued;

        public string CurrentClip { get; private set; }

        public AnimationStateSM this[string clipName]
        {
            get
            {
                AnimationStateSM state;
                if (!states.TryGetValue(clipName, out state))
                {
                    states[clipName] = state = new AnimationStateSM();
                }
                return state;
            }
        }

        public bool Play(string clipName)
        {
            CurrentClip = clipName;
            queued = null;
            clipTime = 0f;
            return true;
        }

        /// <summary>
        /// QueueMode and PlayMode are ignored here, whereas SmoothMoves honours them: a clip queued
        /// while another plays waits in one slot that a later call overwrites, so queuing B then C
        /// during A leaves only C to follow.
        /// </summary>
        public void PlayQueued(string clipName, QueueMode queueMode, PlayMode playMode)
        {
            if (CurrentClip == null)
            {
                Play(clipName);
            }
            else
            {
                queued = clipName;
            }
        }

        public void Stop(string clipName)
        {
            if (CurrentClip == clipName)
            {
                CurrentClip = queued;
                queued = null;
                clipTime = 0f;
            }
        }

        void Update()
        {
            float length;
            // Time advances by Time.deltaTime whatever the state's speed, unlike SmoothMoves,
            // where speed scales playback: a 0.5 s clip at speed 2 still stops after 0.5 s.
            if (CurrentClip != null && ClipLengths.TryGetValue(CurrentClip, out length) && (clipTime += Time.deltaTime) >= length)
            {
                Stop(CurrentClip);
            }
        }

        public bool IsPlaying(string clipName)
        {
            return CurrentClip == clipName;
        }

        public Transform GetBoneTransform(string boneName)
        {
            return FindBone(transform, boneName);
        }

        static Transform FindBone(Transform parent, string boneName)
        {
            foreach (Transform child in parent)
            {
                if (child.name == boneName)
                {
                    return child;
                }
                Transform found = FindBone(child, boneName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing here, unlike SmoothMoves, which swaps the named texture.
        /// </summary>
        public void SwapTexture(string searchAtlasName, string searchTextureName, string replaceAtlasName, string replaceTextureName)
        {
        }

        public void SwapMaterial(Material original, Material replacement)
        {
            for (int i = 0; i < mMaterials.Length; i++)
            {
                if (mMaterials[i] == original)
                {
                    mMaterials[i] = replacement;
                }
            }
        }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate callback)
        {
            userTriggers += callback;
        }

        public void RegisterColliderTriggerDelegate(ColliderTriggerDelegate callback)
        {
            colliderTriggers += callback;
        }

        public void FireUserTrigger(string tag)
        {
            if (userTriggers != null)
            {
                userTriggers(new UserTriggerEvent { tag = tag });
            }
        }

        public void FireColliderTrigger(string tag, Collider2D otherCollider)
        {
            if (colliderTriggers != null)
            {
                colliderTriggers(new ColliderTriggerEvent { tag = tag, triggerType = ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter2D, otherCollider = otherCollider });
            }
        }
    }
}

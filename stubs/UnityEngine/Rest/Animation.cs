// Stand-in for Unity's Animator, legacy Animation and AnimationState (engine stand-in, not Unity's code).
// Nothing animates: an Animator keeps which state was played so the host and tests can read it; an Animation has no clips.
using System.Collections;

namespace UnityEngine
{
    public enum QueueMode
    {
        CompleteOthers,
        PlayNow
    }

    public enum PlayMode
    {
        StopSameLayer,
        StopAll
    }

    public sealed class Animator : Behaviour
    {
        public string LastPlayed { get; private set; }

        public void Play(string stateName) { LastPlayed = stateName; }
    }

    public sealed class AnimationState
    {
        public string name { get; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationState this[string name] { get { return null; } }

        public IEnumerator GetEnumerator() { return new AnimationState[0].GetEnumerator(); }
    }
}

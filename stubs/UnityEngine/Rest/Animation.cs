// Stand-in for Unity's Animator, legacy Animation and AnimationState (engine stand-in, not Unity's code).
// Nothing animates: they keep which state or clip was played so the host and tests can read it.
using System.Collections;
using System.Collections.Generic;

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
        internal AnimationState(string name) { this.name = name; }

        public string name { get; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) states.Add(state = new AnimationState(animation));
            foreach (AnimationState s in states) s.enabled = s == state;
            return true;
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}

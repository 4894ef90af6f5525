// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine stand-in, not Unity's code).
// No sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public void Play() { }
        public void Stop() { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

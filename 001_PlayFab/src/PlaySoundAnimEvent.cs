/*
 * Passes a sound name to the shared GameSounds player for playback.
 */
using UnityEngine;

public class PlaySoundAnimEvent : MonoBehaviour {

    public void PlaySound(string soundName)
    {
        GameSounds.Instance.Play(soundName);
    }
}

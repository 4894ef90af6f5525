using System.Collections;
using UnityEngine;

/// Example script showing a basic way to fade to a new level when the user clicks a GUI button.
public class LoadLevelOnClick : MonoBehaviour
{
    public float FadeTime = 0.5f;				// Time that it takes to fade out.
    public float LoadDelay = 1.0f;				// Number of seconds to delay the level load just in case there's a sound we need to hear the end of.
    public string LevelName = string.Empty;		// Name of the level to load.
    
    /// <summary>
    /// Only runs if this object has a collider, because OnMouseDown is raised through one.
    /// </summary>
    void OnMouseDown()
    {
        // Start the fade out.
        Fader.Instance.FadeIn(FadeTime);
        // Start the level load after a delay. If you don't want a delay before loading a new scene, you can just call Application.LoadLevel(LevelName) directly.
        StartCoroutine(LoadLevel(LoadDelay));
    }
    /// <summary>
    /// The delay lets the fade and any click sound finish before the scene is replaced.
    /// </summary>
    IEnumerator LoadLevel(float delay)
    {
        // Wait the required time before starting the level load.
        yield return new WaitForSeconds(delay);
        // Load the level.
        Application.LoadLevel(LevelName);
    }
}

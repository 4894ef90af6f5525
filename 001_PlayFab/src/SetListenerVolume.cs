using UnityEngine;

public class SetListenerVolume : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// This sets the global listener volume, so it scales all audio, not only effects.
		AudioListener.volume = GlobalContent.Instance.SFXVolume;	
	}
}

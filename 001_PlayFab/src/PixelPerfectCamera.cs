/*
 * Sets orthographic size to half the screen height over PixelsPerUnit, for example 1080/100/2 =
 * 5.4.
 */
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour 
{
	public float PixelsPerUnit = 100;

	public void Awake()
	{
		GetComponent<Camera> ().orthographicSize = ((float)Screen.height/PixelsPerUnit)/2;
	}
}

/*
 * Component holding only a body part name string; its Start and Update do nothing.
 */
using UnityEngine;

public class Accessory : MonoBehaviour
{
	public string BodyPartName;

	void Start ()
	{
	}

	void Update ()
	{
	}
}

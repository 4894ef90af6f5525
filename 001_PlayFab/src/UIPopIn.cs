/*
 * Caches its RectTransform on Start and holds a start offset.
 */
using UnityEngine;

public class UIPopIn : MonoBehaviour
{
	RectTransform xform;

	public Vector2 StartOffset;

	void Start()
	{
		xform = GetComponent<RectTransform>();
	}

	void Update()
	{
	}
}

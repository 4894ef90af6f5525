/*
 * On every physics step, caches the object's MeshRenderer if it isn't cached yet, and puts it on
 * the "UI" sorting layer at order Z.
 */
using UnityEngine;

public class TMPSetUILayer : MonoBehaviour {

	private MeshRenderer meshRenderer;
	public int Z = 100;

	// Use this for initialization
	void Start () 
	{
	}
	
	void FixedUpdate ()  
	{
		if (meshRenderer == null) { meshRenderer = GetComponent<MeshRenderer>(); }

		if (meshRenderer != null) 
		{	
			meshRenderer.sortingLayerName = "UI";

            meshRenderer.sortingOrder = Z;
		}
	}
}

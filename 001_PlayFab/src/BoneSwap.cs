using UnityEngine;
using SmoothMoves;

public class BoneSwap : MonoBehaviour {
	public string HeadType = "BasicHead";
	public string ArmType = "BasicArm";
	public string BodyType = "WhiteShirt";
	public string PantsType = "Shorts";
	public string LegType = "BasicLeg";
	public string FootType = "BasicShoe";
	
	// Use this for initialization
	void Start () {
		// FindChild returns null when no child has this name, and GetComponent then throws.
		var ba = transform.FindChild("Bone Animation").GetComponent<BoneAnimation>();
		// Set default skin
		ba.SwapTexture("Foot Atlas", "BasicShoe", "Foot Atlas", FootType);
		ba.SwapTexture("Leg Atlas", "BasicLeg", "Leg Atlas", LegType);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

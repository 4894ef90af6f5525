/*
 * Lets the player turn a 2D wheel by dragging and flick it into a spin. Pointer down records the
 * starting angle, and dragging rotates the wheel by the drag length, with the direction taken from
 * the press point's tangent. A release longer than 20 pixels launches a single spin, after which
 * CanSpin stays false. The result is read from the arrow's slice test.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class WheelOfFortune : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler {

	public Rigidbody2D TargetWheel;
	public bool CanSpin = true;
	public Transform WheelArrow;
	
	[HideInInspector]
	public bool IsSpinning = false;
	
	public float Sensitivity = 2f;

	public float SpinStrength = 2f;

	float fStartRotation;
	float fMaxVelocity;

	Vector2 WheelCenter;

    public event EventHandler OnTouch = delegate {};
	public event EventHandler OnWheelSpin = delegate {};
	
	// Use this for initialization
	void Start () 
	{
		// The wheel is assumed to sit at the centre of the screen. The centre uses integer
		// division, so odd sizes round down.
		WheelCenter = new Vector2(Screen.width / 2, Screen.height /2);
	}
	
	public void OnPointerDown(PointerEventData data)
	{
		if(CanSpin)
		{
			fStartRotation = TargetWheel.transform.eulerAngles.z;
            OnTouch(this, EventArgs.Empty);
		}
	}

	public void OnDrag(PointerEventData data)
	{
		if(CanSpin)
		{
			Vector2 start = data.pressPosition;
			Vector2 end = data.position;
			Vector2 Direction = end - start;
			
			//CALCULATE TANGENT
			Vector3 LookDirection = (Vector3)(data.pressPosition - WheelCenter);
			// Crossing the back axis with the vector from the centre to the press point gives the
			// tangent at that point. The sign of the dot product with the drag tells which way the
			// wheel should turn.
			LookDirection = Vector3.Cross(Vector3.back, new Vector3(LookDirection.x, LookDirection.y, 0f));
			float angle = Vector3.Dot(LookDirection, (Vector3)Direction);
			float sign = Mathf.Sign(angle);
			// Each Sensitivity pixels of drag turn the wheel one degree. For example, a 100-pixel
			// drag with Sensitivity 2 turns it 50 degrees.
			float fRotation = fStartRotation - (Direction.magnitude * sign) / Sensitivity;
			TargetWheel.transform.rotation = Quaternion.AngleAxis(fRotation, Vector3.forward);
			// The velocity is zeroed so the wheel follows the finger instead of drifting.
			TargetWheel.angularVelocity = 0f;
		}
	}
	
	public void OnPointerUp(PointerEventData data)
	{
		if(CanSpin)
		{
			Vector2 distance = data.position - data.pressPosition;
			if(distance.magnitude > 20)
			{
				SpinWheel(distance.magnitude);
			}
		}
	}
	
	public void SpinWheel(float fStrength)
	{
		if(!IsSpinning && CanSpin)
		{
			float fPower = fStrength * SpinStrength;
			// The integer Range gives a minimum between 250 and 349. A 100-pixel release with
			// SpinStrength 2 gives 200, which is raised to that minimum, while 400 pixels give
			// 800, which is capped at 500.
			float minPower = 300 + UnityEngine.Random.Range (-50, 50);
			float fVelocity = Mathf.Clamp(fPower, minPower, 500f);
			TargetWheel.angularVelocity = fVelocity;
			fMaxVelocity = Mathf.Abs(fVelocity);
			IsSpinning = true;
			// CanSpin is not set back to true anywhere here, so the wheel spins only once.
			CanSpin = false;

			OnWheelSpin(this, EventArgs.Empty);
		}
	}
	
	public int GetSelected()
	{		
		return WheelArrow.GetComponent<WheelArrow>().GetSelected();
	}
	
}

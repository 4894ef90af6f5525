/*
 * Works out which wheel slice the arrow points at by comparing its x position against the Poles,
 * which must be ordered from left to right. It beeps once when a collision ends over a slice other
 * than the last one it beeped for.
 */
using UnityEngine;

public class WheelArrow : MonoBehaviour {
	public Transform[] Poles;
    bool HasBeeped = false;
    int BeepSelection = -1;


	public int GetSelected () 
    {
		// For poles at x 0, 1 and 2 and the arrow at 1.5, this returns 1. If the arrow lies
		// outside every pair, the last index is returned.
		for(int i = 1; i < Poles.Length; i++)
		{
			if(Poles[i-1].position.x < transform.position.x)
			{
				if(Poles[i].position.x > transform.position.x)
				{
					return i - 1;
				}
			}
		}

		return Poles.Length - 1;
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Each new contact rearms the beep.
        HasBeeped = false;
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if(!HasBeeped)
        {
            int thisSelect = GetSelected();
            if(BeepSelection != thisSelect)
            {
                GameSounds.Instance.Play("wheelBeep");
                HasBeeped = true;
                BeepSelection = thisSelect;
            }
        }
    }
}

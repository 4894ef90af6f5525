/*
 * Shows 0–99 on two sprite renderers, picking digit images from SpriteNumbers by index and sprite
 * 10 for an unused position. A negative value fails on indexing and is caught, so the old sprites
 * stay.
 */
using System;
using UnityEngine;

public class SpriteNumber : MonoBehaviour {

    public Sprite[] SpriteNumbers;
    public SpriteRenderer Ones;
    public SpriteRenderer Tens;

    private int _value = 0;

    public bool JustifyRight = true;
    public bool ForceTwoDigits = true;

	// Use this for initialization
	void Start () 
    {
	
	}

    public int Value
    {
        get { return _value; }
        set
        {
            try
            {
                _value = value;

                int ones = _value % 10;
                // For 47, ones is 7 and tens is 4. For 123 they are 3 and 2, so only the last two
                // digits show.
                int tens = (_value - ones) / 10 % 10;

                // For 5 without ForceTwoDigits, right justification puts 5 in Ones and sprite 10
                // in Tens; otherwise 5 moves to Tens.
                if (tens > 0 || ForceTwoDigits)
                {
                    Ones.sprite = SpriteNumbers[ones];
                    Tens.sprite = SpriteNumbers[tens];
                }
                else if (JustifyRight)
                {
                    Ones.sprite = SpriteNumbers[ones];
                    Tens.sprite = SpriteNumbers[10];
                }
                else
                {
                    Ones.sprite = SpriteNumbers[10];
                    Tens.sprite = SpriteNumbers[ones];
                }
            }
            catch (Exception e)
            {
                Exception eString = e;
            }
        }
    }
}

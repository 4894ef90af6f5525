/*
 * Draws a 0–10 rating as five stars by toggling each star's Half and Full Image children, which
 * are found by name under this object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StarsPanel : MonoBehaviour {

    // Use this for initialization
    void Start()
    {    
    }

    public void SetStars(int zeroToTen)
    {
        zeroToTen = Mathf.Clamp(zeroToTen, 0, 10);

        SetStar(5, zeroToTen, 9, 10);
        SetStar(4, zeroToTen, 7, 8);
        SetStar(3, zeroToTen, 5, 6);
        SetStar(2, zeroToTen, 3, 4);
        SetStar(1, zeroToTen, 1, 2);
    }

    /// <summary>
    /// Half shows only at the exact odd value, and Full at or above the even one. For example, 7
    /// fills stars 1–3, half-fills star 4 and leaves star 5 empty.
    /// </summary>
    private void SetStar(int starNum, int zeroToTen, int halfStar, int fullStar)
    {
        Transform star5halfTransform = this.transform.FindChild(string.Format("Star{0}Half", starNum));
        star5halfTransform.gameObject.GetComponent<Image>().enabled = (zeroToTen == halfStar);

        Transform star5fullTransform = this.transform.FindChild(string.Format("Star{0}Full", starNum));
        star5fullTransform.gameObject.GetComponent<Image>().enabled = (zeroToTen >= fullStar);
    }



}

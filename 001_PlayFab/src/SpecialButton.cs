/*
 * Caches the object's Image on first access through BlinkImage, and holds a speed of 200 and an
 * alpha range of 130 to 230.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialButton : MonoBehaviour
{
    private Image _blinkImage;
    private float speed = 200f;
    float alpha = 130f;
    int MinAlpha = 130, MaxAlpha = 230;

    Image BlinkImage
    {
        get
        {
            if (_blinkImage == null)
            {
                _blinkImage = gameObject.GetComponent<Image>();
            }

            return _blinkImage;
        }
    }



    void Start()
    {
    }
}

/*
 * Puts this court's background sprite on the parent's renderer and stretches the parent along X so
 * the image fits the main camera's aspect.
 */
using UnityEngine;

public class Court : MonoBehaviour 
{
    public string CourtName;
    public Sprite BackgroundSprite;

    public Court() { }

    public void Init()
    {
        transform.parent.GetComponent<SpriteRenderer>().sprite = BackgroundSprite;

        var bgContentRatio = System.Convert.ToSingle(BackgroundSprite.texture.width) / System.Convert.ToSingle(BackgroundSprite.texture.height);
        var scaleFactor = Camera.main.aspect / bgContentRatio;
        // This rounds the factor up to the next tenth. For example, aspect 1.78 over ratio 1.5
        // gives 1.187, which becomes 11.87, then 12, then 1.2.
        scaleFactor *= 10f;
        scaleFactor = Mathf.Ceil(scaleFactor);
        scaleFactor *= .1f;
        transform.parent.transform.localScale = new Vector3(scaleFactor,
             transform.parent.transform.localScale.y, transform.parent.transform.localScale.z);
    }

}

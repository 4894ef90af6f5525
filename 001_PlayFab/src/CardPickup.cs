/*
 * Shows a pickup card with an effect material and required points, then adds a highlight burst and
 * a glow on timers; Hide plays a pop-away animation and deactivates the object afterward.
 */
using UnityEngine;
using TMPro;

public class CardPickup : MonoBehaviour
{
    public ParticleSystem Highlighter;
    public GameObject Glow;
    public TextMeshPro RequiredText;

    /// Show the card with its effect and required points.
    public void Show(BurnCardEffect fx, int required)
    {
        Transform face = transform.FindChild("CardFace");
        MeshRenderer faceRenderer = face.gameObject.GetComponent<MeshRenderer>();
        faceRenderer.material = BurnCard.GetCardMaterial(fx);
        this.RequiredText.text = required.ToString();

        this.gameObject.SetActive(true);
        this.Invoke("EmitHighlight", 0.75f);
        this.Invoke("StartGlow", 1.5f);
    }

    /// Hide the card
    public void Hide()
    { 
        this.GetComponent<Animator>().Play("SpinCardPopAway");
        // Cancelling the pending invokes stops a highlight or glow from appearing after the card
        // is hidden.
        this.CancelInvoke("EmitHighlight");
        this.CancelInvoke("StartGlow");
        this.Glow.SetActive(false);
        // Deactivation waits two seconds so the pop-away animation can play.
        this.Invoke("DeactivateCardPickup", 2.0f);
    }

    void DeactivateCardPickup()
    {
        this.gameObject.SetActive(false);
    }

    void EmitHighlight()
    {
        Highlighter.gameObject.SetActive(true);
        GameSounds.Instance.Play("starburst");
    }

    void StartGlow()
    {
        this.Glow.SetActive(true);
    }

}

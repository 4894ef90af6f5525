/*
 * Plays crowd reactions through a singleton. It cheers once on wake, then on each BasketMadeEvent
 * it plays the happy sound for AWAYBASKET and the sad sound for any other basket. It can also rate
 * how near the ball is to scoring at the away rim.
 */
using UnityEngine;

public class CrowdSound : MonoBehaviour
{
    public float TargetPitch;
    public float TargetVolume;
    public float GameIntensity = .2f;
    public float AmbientSpeed = .6f;

    public static CrowdSound Instance { get; private set; }

    public CrowdSound() { }

    void GameEvents_OnBasketMade(BasketMadeEvent e)
    {
        if (e.Basket == GameLogic.AWAYBASKET)
        {
            CheerHappy();
        }
        else
        {
            CheerSad();
        }
    }

	void Awake()
    {
        Instance = this;
        // Awake uses the shared event hub, so GameEvents.Instance must exist before this object
        // wakes.
        GameEvents.Instance.AddListener<BasketMadeEvent>(GameEvents_OnBasketMade);

        CheerHappy();
	}


    private float GetScorePotential(Vector3 vTargetHoopPos)
    {
        float ballDistFromHome = GameLogic.Instance.Ball.transform.position.x - GameLogic.Instance.HomeRim.transform.position.x;
        float distBetweenHoops = GameLogic.Instance.AwayRim.transform.position.x - GameLogic.Instance.HomeRim.transform.position.x;
        float halfDist = distBetweenHoops * .5f;
        float scorePotential = 0;
        // The potential stays 0 until the ball is past the midpoint between the rims and above the
        // away rim. After that it grows linearly. For example, rims 100 apart with the ball 75
        // from home gives (75-50)/50 = 0.5.
        if (ballDistFromHome > halfDist && GameLogic.Instance.Ball.transform.position.y > GameLogic.Instance.AwayRim.transform.position.y)
        {
            scorePotential = (ballDistFromHome - halfDist)/halfDist;
        }

        return scorePotential;
    }

    public void CheerHappy()
    {
        GameSounds.Instance.Play("crowdHappy1");
    }

    public void CheerSad()
    {
        GameSounds.Instance.Play("crowdSad1");
    }
}

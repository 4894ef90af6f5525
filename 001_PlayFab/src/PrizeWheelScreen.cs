using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Prize wheel: a card on every slice, and the first character not owned yet on slice 0. A spin
/// costs SPIN_COST coins unless it is free; once the wheel stops, the slice under the arrow is
/// granted and shown, and the screen goes back where it came from.
/// </summary>
public class PrizeWheelScreen : MonoBehaviour
{
    public WheelOfFortune Wheel;
    public WheelSlice[] Slices;
    public CardPickup Pickup;

    // The card each slice grants; null for the player slice.
    BurnCard[] SliceCards;

    void Start()
    {
        SliceCards = new BurnCard[Slices.Length];
        for (int i = 0; i < Slices.Length; i++)
        {
            SliceCards[i] = BurnCard.GetRandomPowerUp(false);
            Slices[i].Set(SliceCards[i].Effect);
        }

        string lockedPlayer = GlobalContent.Instance.AllPlayerNames.FirstOrDefault(n => GlobalPlayerInfo.Instance.GetMyPlayerInfo(n) == null);
        if (lockedPlayer != null)
        {
            SliceCards[0] = null;
            Slices[0].Set(lockedPlayer);
        }

        Wheel.OnWheelSpin += Wheel_OnWheelSpin;
    }

    void Wheel_OnWheelSpin(object sender, EventArgs e)
    {
        if (GlobalPlayerInfo.Instance.SpinIsFree)
        {
            GlobalPlayerInfo.Instance.SpinIsFree = false;
        }
        else
        {
            PlayFabManager.Instance.AddCoins(-GlobalContent.SPIN_COST);
            GlobalPlayerInfo.Instance.CoinTotal -= GlobalContent.SPIN_COST;
        }
    }

    void Update()
    {
        // The physics brings a spinning wheel to rest (angular velocity 0) as it falls asleep.
        if (Wheel.IsSpinning && Wheel.TargetWheel.angularVelocity == 0f)
        {
            Wheel.IsSpinning = false;
            GrantPrize(Wheel.GetSelected());
        }
    }

    void GrantPrize(int slice)
    {
        BurnCard card = SliceCards[slice];
        if (card == null)
        {
            GlobalPlayerInfo.UnlockPlayer(Slices[slice].PlayerName);
        }
        else
        {
            GlobalPlayerInfo.Instance.MyCards.Add(card);
        }
        GlobalPlayerInfo.Instance.Save();

        Debug.Log("Prize: " + (card == null ? Slices[slice].PlayerName : card.CardName));
        Pickup.Show(Slices[slice].Effect, card == null ? 0 : card.RequiredPoints);
        // Leaves time for the card's reveal (1.5 s) before going back.
        Invoke("GoBack", 4f);
    }

    void GoBack()
    {
        Pickup.Hide();
        string level = string.IsNullOrEmpty(UIUtil.ReturnToLevel) ? "4VSScreen" : UIUtil.ReturnToLevel;
        // Returning from "6PrizeWheel" tells the VS screen to keep the equipped cards.
        UIUtil.FadeToLevel(level, "6PrizeWheel");
    }
}

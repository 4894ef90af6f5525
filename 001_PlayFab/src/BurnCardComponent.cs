using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD burn card fills from points scored on the opponent's basket and can be tapped once full.
/// Activation pauses play, runs a timed special power and then marks the card used for good.
/// </summary>
public class BurnCardComponent : MonoBehaviour {

    /// Object to position burn card at center of screen when card is activated.
    public RectTransform CardShowSpot;

    /// <summary>
    /// Set only when the move-back tween completes, so it is still false during the 2.7 s
    /// activation animation. IsAnimating covers that window instead.
    /// </summary>
    [HideInInspector]
    public bool IsActivated;

    public bool IsAnimating;
    public bool IsUsed;

    // Maintain reference to Burn Card Special Power.
    SpecialPower ActivatedPower;

    // Maintain reference to prefab instance
    GameObject BurnCardPrefabInstance;

    /// The info for the burn card.
    public BurnCard CardInfo = new BurnCard();

    /// Remaining time of the Burn Card effect.
    /// This will count down while a Burn Card effect is active.
    float CurrentTime;
    /// <summary>
    /// Duration captured when the power is activated. It is the denominator of the glow color ratio
    /// in FixedUpdate.
    /// </summary>
    float OriginalTime;
    /// <summary>
    /// Last whole-second remainder shown, so the text is only rewritten when the rounded value
    /// changes.
    /// </summary>
    int DisplaySeconds;

    /// Reference to RectTransform for moving burn card objects around.
    protected RectTransform ThisRT
    {
        get {
            if (this._thisRT == null) {
                this._thisRT = this.gameObject.GetComponent<RectTransform>();
            }
            return this._thisRT;
        }
    }
    RectTransform _thisRT;

    /// The basket associated with this player's burn card.
    public int playerBasket { get; set; }

    /// Number of basket made points before Burn Card Activates.
    /// User is required to accumulate points in order to
    /// activate their burn card.
    int _currentPoints;
    public int CurrentPoints {
        get { return this._currentPoints; }
        set {

            // Only builds points if they're not activated.
            if (!IsUsed && !IsActivated && this._currentPoints != Mathf.Clamp(value, 0, CardInfo.RequiredPoints))
            {
                // Clamped to 0..RequiredPoints, so extra baskets past full do nothing. A
                // RequiredPoints of zero makes amt a float division by zero (NaN for 0/0), and amt
                // >= 1 is then false.
                this._currentPoints = Mathf.Clamp(value, 0, CardInfo.RequiredPoints);
                float amt = (float)this._currentPoints / (float)CardInfo.RequiredPoints;

                // Tweens from the current fill to the new ratio over 0.7 s. Example: 6 of 10
                // points gives a fill of 0.6.
                LeanTween.value(this.FillImage.gameObject, this.FillImage.fillAmount, amt, 0.7f)
                    .setOnUpdate((float fAmount) =>
                    {
                        this.FillImage.fillAmount = fAmount;
                    });

                // Fires on every accepted change that lands at full, so it can repeat only if
                // points drop and refill. Writes at or past full clamp to the same value and are
                // rejected by the inequality check above.
                if (amt >= 1f)
                {
                    // Activate glow.
                    this.StartGlow();

                    GameEvents.Instance.Raise(new BurnCardFilledEvent { Card = this.CardInfo });
                }
            }
        }
    }

    /// Reference to the animator of the card's glow object.
    Animator _glowAnimator;
    Animator glowAnimator
    {
        get
        {
            if (this._glowAnimator == null)
            {
                this._glowAnimator = GlowObject.GetComponent<Animator>();
            }
            return this._glowAnimator;
        }
    }

    /// Reference to the card's back image.
    Image _backImage;
    Image BackImage
    {
        get
        {
            if (this._backImage == null)
            {
                this._backImage = this.GetComponent<UnityEngine.UI.Image>();
            }
            return this._backImage;
        }
    }

    /// Reference to the fill image.
    Image _fillImage;
    Image FillImage
    {
        get {
            if (this._fillImage == null)
            {
                this._fillImage = this.transform.FindChild("Fill").GetComponent<Image>();
            }
            return this._fillImage;
        }
    }

    /// Reference to the parent object (Glow).
    GameObject _glowObject;
    GameObject GlowObject
    {
        get
        {
            if (this._glowObject == null)
            {
                // The card object is expected to be a child of the glow object, which carries both
                // the Animator and the glow Image.
                this._glowObject = this.transform.parent.gameObject;
            }
            return this._glowObject;
        }
    }

    /// Reference to the Glow image that is the parent of this object.
    Image _glowImage;
    Image GlowImage
    {
        get {
            if (this._glowImage == null)
            {
                this._glowImage = this.GlowObject.GetComponent<UnityEngine.UI.Image>();
            }
            return this._glowImage;
        }
    }

    /// The text showing number of successful shots needed for effect.
    Text _streakText;
    Text StreakText
    {
        get {
            if (this._streakText == null)
            {
                this._streakText = this.FillImage.transform.FindChild("Streak").GetComponent<Text>();
            }
            return this._streakText;
        }
    }

    /// The text showing time remaining on burn card.
    Text _timeText;
    Text TimeText
    {
        get
        {
            if (this._timeText == null)
            {
                this._timeText = this.transform.FindChild("CardTime").GetComponent<Text>();
            }
            return this._timeText;
        }
    }

    /// Reference to the BurnCardPanel parent
    private BurnCardPanel CardPanel
    {
        // Relies on a fixed hierarchy: card under glow, under a slot container, under the panel.
        // Changing the nesting breaks every panel lookup.
        get { return this.transform.parent.parent.parent.GetComponent<BurnCardPanel>(); }
    }

    /// Clickable flag.
    public bool IsClickable { 
        get { 
            return !this.IsActivated && 
                    !this.IsAnimating &&
                    this.CardInfo != null &&
                    this.CardInfo.Effect != BurnCardEffect.None &&
                    !this.IsUsed &&
                    !PlayerHasBurnCardActivated();
        } 
    }

    /// Set this up as a new burn card.
    public void Set(BurnCard cardInfo) {

        this.CardInfo = cardInfo;

        // Determines whether or not this is a home/visitor burn card (and each player's corresponding basket)
        BurnCardPanel bcPanel = this.CardPanel;
        this.playerBasket = bcPanel.PlayerBasket;

        // A zero requirement leaves the streak label blank.
        this.StreakText.text = (this.CardInfo.RequiredPoints > 0
            ? this.CardInfo.RequiredPoints.ToString()
            : string.Empty);

        // Use the sprite for the back of the card
        string path = string.Format("BurnCards/BurnCard_{0}", this.CardInfo.Effect.ToString());
        // Resource names follow the effect enum name, so renaming an enum value needs matching
        // sprite assets under Resources/BurnCards.
        this.BackImage.sprite = UIUtil.LoadSpriteFromResources(path, new Vector2(0.5f, 0.5f));

        // Use the sprite for fill image
        string fillpath = string.Format("BurnCards/BurnCard_{0}_Fill", this.CardInfo.Effect.ToString());
        this.FillImage.sprite = UIUtil.LoadSpriteFromResources(fillpath, new Vector2(0.5f, 0.5f));

        // Set glow color.
        this.GlowImage.color = Color.yellow;

        // Set current points to zero.
        this.CurrentPoints = 0;

        // Set current time to zero.
        this.CurrentTime = 0f;

        // Wait on made baskets.
        GameEvents.Instance.AddListener<BasketMadeEvent>(this.GameEvents_OnBasketMade);

    }

    private void GameEvents_OnBasketMade(BasketMadeEvent e)
    {
        // If the basket made is the OPPONENT'S basket, rack up some streak.
        if (e.Basket != this.playerBasket)
        {
            // Each made basket adds 2 points. The setter ignores them while the card is activated
            // or used.
            this.CurrentPoints += 2;
        }

    }

    /// Returns true if any other burn cards are activated.
    bool PlayerHasBurnCardActivated()
    {
        BurnCardPanel cardPanel = this.CardPanel;
        // One activated card per panel locks out the player's other cards until it deactivates.
        return cardPanel.ActivatedCard != null;
    }

    /// Burn Card has been clicked/tapped.  Activate it if it isn't activated, already. 
    public void BurnCard_Click(bool bPlayerClick) {

        // If the game is currently open.
        if (GameLogic.Instance != null && 
            !GameLogic.Instance.IsGamePaused &&
            !IsActivated &&
            !IsAnimating &&
            CurrentPoints >= CardInfo.RequiredPoints && 
            !CardPanel.IsAnimating() && !CardPanel.OtherCardPanel.IsAnimating() &&
            CardInfo.Effect != BurnCardEffect.None &&
            bPlayerClick == (this.playerBasket == GameLogic.HOMEBASKET))
        {
            BurnCardPanel cardPanel = this.CardPanel;
            if (cardPanel.ActivatedCard == null)
            {
                // Setting animating lock.
                this.IsAnimating = true;

                // Set Burn Card Panel's activated card reference.
                cardPanel.ActivatedCard = this;

                // Pause Gameplay
                GameLogic.Instance.PauseGame();

                // Play sound when zoom from back panel
                GameSounds.Instance.Play("burnCard");

                // Set the glow to be disabled.
                this.StopGlow();

                // Save current position
                Vector3 ogPosition = this.ThisRT.position;

                // Show the card at full opacity.
                this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

                // Determine relative position/movement.
                Vector2 start2Stop = this.CardShowSpot.anchoredPosition - (Vector2)this.ThisRT.anchoredPosition;

                // Move it toward the camera.
                this.Invoke("PlayWhooshBackSound", 1.7f);
                // Offset from the current anchored position to the show spot, used as the target
                // of a move tween.
                LeanTween.move(this.ThisRT, new Vector3(start2Stop.x, start2Stop.y, 0f), 1f)
                         .setEase(LeanTweenType.easeInExpo);

                // Set animation state.
                this.glowAnimator.Play("BurnCardCollect");

                // Raise Activated Event. - before adding special power
                GameEvents.Instance.Raise(new BurnCardBeginActivateEvent { CardComponent = this });

                // After a delay, move the card back.
                LeanTween.move(this.ThisRT, new Vector3(0f, 0f, 0f), 1f)
                         .setEase(LeanTweenType.easeInExpo)
                         .setDelay(1.7f)
                         .setOnComplete(this.RaiseBurnCardActivatedEvent);

                // Scale back at the same time (at 1.7)
                LeanTween.scale(this.ThisRT, new Vector3(1f, 1f, 1f), 1f)
                         .setEase(LeanTweenType.easeOutExpo)
                         .setDelay(1.7f);

                // Two full spins, the second starting at 1.5 s, before the move back at 1.7 s.
                LeanTween.rotate(this.ThisRT, 1080f, 0.75f);
                LeanTween.rotate(this.ThisRT, -1080f, 0.75f).setDelay(1.5f);

                // Clears IsAnimating through StartGlow. Until then the card and both panels refuse
                // further clicks.
                this.Invoke("UnpauseAndGlow", 2.7f);
            }
        }
    }

    private void PlayWhooshBackSound()
    {
        GameSounds.Instance.Play("burnCardReturn");
    }

    /// Called after burn card achieves its "focus" moment (activates things).
    private void RaiseBurnCardActivatedEvent()
    {

        // Do the activation
        this.AddSpecialPower();

        // Set flags
        this.IsActivated = true;

        // The panel handler resets the other cards and removes this card from the player's info.
        GameEvents.Instance.Raise(new BurnCardActivatedEvent { CardComponent = this });

    }

    // Called every fixed frame-rate frame
    void FixedUpdate()
    {
        // If we're still 'active,' count down that timer.
        if (this.IsActivated && GameTime.Instance.IsRunning)
        {
            // Time.deltaTime inside FixedUpdate equals the fixed timestep. The countdown pauses
            // whenever GameTime is not running.
            this.CurrentTime -= Time.deltaTime;
            this.ShowTime(this.CurrentTime);

            if (this.CurrentTime <= 0f)
            {
                // Clears IsActivated, so the countdown runs this branch at most once. The color
                // update below still runs on this frame.
                this.RaiseBurnCardDeactivatedEvent();
            }

            // Adjust color back and forth...
            float red = this.CurrentTime / this.OriginalTime;
            // Fades from green at full time to red at zero. Example: half the time left gives
            // (0.5, 0.5, 0).
            this.GlowImage.color = new Color(1f - red, red, 0f);
            
        }        
    }

    /// Add special power prefab to this game object.
    void AddSpecialPower() {

        // Add the special power prefabricated GameObject representing the burn card's special ability
        string path = string.Format("BurnCardEffects/{0}", this.CardInfo.Effect.ToString());
        // Prefab name must equal the effect enum name under Resources/BurnCardEffects.
        this.BurnCardPrefabInstance = (GameObject)Instantiate(Resources.Load(path));

        // Grab the special power script
        this.ActivatedPower = this.BurnCardPrefabInstance.GetComponent<SpecialPower>();
        this.ActivatedPower.MyBurnCard = this;
        if (this.ActivatedPower.ParentToCard)
        {
            // Parented powers move with the card. Either way, the instance is destroyed on
            // deactivation.
            this.BurnCardPrefabInstance.transform.parent = this.transform;
        }

        // Call activate
        this.ActivatedPower.Activate(this);

        // Set the burn card's duration on this object.
        this.CurrentTime = this.ActivatedPower.GetTime();
        // A duration of zero or less deactivates on the next running fixed step.
        this.OriginalTime = this.CurrentTime;
    }

    /// <summary>
    /// Order matters: SetUsed calls Deactivate on the power before the event is raised and before
    /// its prefab is destroyed.
    /// </summary>
    void RaiseBurnCardDeactivatedEvent() {

        // Call set uses on this item.
        this.SetUsed();

        // Raise an event - this will allow other game items to respond.
        GameEvents.Instance.Raise(new BurnCardDeactivatedEvent{ CardComponent = this });

        // Destroy the special power prefab instance.
        Destroy(this.BurnCardPrefabInstance);
        
    }

    /// Indicates that this is no longer active and cannot be activated again.
    void SetUsed()
    {
        // Just in case
        IsActivated = false;

        // Call Deactivate on power.
        this.ActivatedPower.Deactivate();

        // Reset Current Points
        this.CurrentPoints = 0;

        // Fade the card...
        this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.50f);

        // Set the glow to "no glow"...
        this.StopGlow();

        // Clear out streak text.
        this.StreakText.text = "-";

        // Clear out time text.
        this.TimeText.text = string.Empty;

        // Add a used symbol...
        this.transform.FindChild("UsedText").gameObject.SetActive(true);

        // Set last because the CurrentPoints = 0 reset above only applies while IsUsed is still
        // false.
        this.IsUsed = true;


    }

    /// Show the time to the nearest second.
    void ShowTime(float time) {

        // Round to nearest second!
        int seconds = Mathf.RoundToInt(time);

        // Only set if we need to update
        if (seconds != this.DisplaySeconds) {
            
            // Divide into seconds and minutes!
            int mins = 0;
            // Splits into minutes and seconds. Example: 75 rounds to "1:15", and 9 shows ":09".
            while (seconds >= 60) {
                mins++;
                seconds -= 60;
            }

            string timeText = (mins > 0
                ? string.Format("{0}:{1:d2}", mins, seconds)
                : string.Format(":{0:d2}", seconds));
            this.TimeText.text = timeText;
            // Stores the remainder, not the total seconds, so above a minute the comparison can
            // match the wrong value and skip an update.
            this.DisplaySeconds = seconds;
        }

    }

    /// Invoked method.
    public void UnpauseAndGlow()
    {
        Debug.Log("BurnCardComponent Unpause");
        GameLogic.Instance.UnPauseGame();
        StartGlow();
    }

    public void StartGlow() {
        this.glowAnimator.Play("BurnCardGlow");
        // This is the only place IsAnimating is cleared, both after filling and after activation.
        this.IsAnimating = false;
    }

    public void StopGlow() {
        this.glowAnimator.Play("BurnCardDefault");
    }

} // end class

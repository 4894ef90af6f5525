/*
 * Runs the coin store. Once PlayFab is authenticated, it makes sure a catalog version is loaded,
 * pulls the products, builds a card for each one and registers them with Reign's in-app purchase
 * manager for every platform. Choosing a card buys the matching product. A successful buy callback
 * looks up the IAPProduct and asks PlayFab to add its CoinAward, then animates the shown and
 * global coin totals up to the returned balance before loading "4VSScreen". IAPProduct adapts a
 * store product to the ICardInfo card interface, and ProductInfo is a serializable product record.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

using TMPro;

using Reign;

/// <summary>
/// Adapts one purchasable product to ICardInfo. CardName is the display name, and Sprite may stay
/// null until SetSprite is called.
/// </summary>
public class IAPProduct : ICardInfo
{
	public string ProductID;
	private string _cardName;
	private Sprite _sprite;
	private decimal _price;

	public IAPProduct(string productID, string displayName, decimal price, int coinAward, Reign.InAppPurchaseTypes productType, Sprite sprite)
	{
		ProductID = productID;
		_cardName = displayName;
		_sprite = sprite;
		_price = price;
		ProductType = productType;
		CoinAward = coinAward;
	}

	/// <summary>
	/// This overload always makes a Consumable product.
	/// </summary>
	public IAPProduct(string productID, string displayName, decimal price, int coinAward, Sprite sprite = null)
	{
		ProductID = productID;
		_cardName = displayName;
		_price = price;
		ProductType = Reign.InAppPurchaseTypes.Consumable;
		_sprite = sprite;
		CoinAward = coinAward;
	}

	public override string CardName { get { return _cardName; } }
	public override Sprite Sprite { get { return _sprite; } }
	public Decimal Price { get { return _price; } }
	/// <summary>
	/// Streak is the price rounded to an int. Convert.ToInt32 on a decimal rounds half to even, so
	/// 2.50 gives 2 and 3.50 gives 4.
	/// </summary>
	public override int Streak { get { return Convert.ToInt32(_price);} }
	/// <summary>
	/// Computed from the rounded price; for example, 1.99 gives 2 × 100 = 200 and 4.49 gives 400.
	/// </summary>
	public int PlayFabPrice { get { return Convert.ToInt32(_price) * 100; } }

	public InAppPurchaseTypes ProductType { get; private set; }

	public int CoinAward { get; set; }

	public void SetSprite(Sprite sprite)
	{
		_sprite = sprite;
	}

}

[Serializable]
public class ProductInfo
{
	public string ProductID;
	public string DisplayName;
	public float Price;
}   

public class StoreScreen : MonoBehaviour {

	#region layout elements
	/// <summary>
	/// Passed as is to the iOS and Google Play descriptors in InitStore.
	/// </summary>
	public string iOSSharedSecretKey;
	public string GooglePlayBase64Key;

    public Animator SelectButtonAnimator;
    public Animator BackButtonAnimator;
    public Animator HeaderAnimator;
    public CardScrollRect CardScroller;
    public CardInfoScrollPanel CardScrollPanel;
    public Animator CardGlowAnimator;
    public ParticleSystem StarParticles;
	public AudioSource CoinTallySound;


	public GameObject PurchaseCanceledPanel;
	public GameObject NoInternetPanel;
    #endregion

    /// <summary>
    /// Set by buyAppCallback from the bought ID and read by TallyCoins, which adds nothing while it
    /// is null.
    /// </summary>
    private IAPProduct PurchasedProduct;


	// UI Elements ---------------------------

	public TextMeshProUGUI TotalCoins;

	/// <summary>
	/// Parses the label, so the label must hold an integer; onCoinsAdded counts up from this value.
	/// </summary>
	public  int CoinTotal {
		get {
			return Convert.ToInt32(TotalCoins.text);
		}
		set {
			TotalCoins.text = value.ToString();
		}
	}


    // Use this for initialization
    void Start ()
	{
		GlobalContent.Instance.ShowBannerAd (false);

		// Unauthenticated players get the no-internet panel and no select button, and nothing is
		// loaded.
		if (PlayFabManager.IsAuthenticated)
		{
			// Products are pulled only once a catalog version is present, so title data is fetched
			// first when the version is empty.
			if (string.IsNullOrEmpty(PlayFabManager.Instance.CatalogVersion))
			{
				PlayFabManager.Instance.PullDownTitleData(onGotCatalogVersion,cantGetCatalogVersion);
			}
			else
			{
				onGotCatalogVersion();
			}
		}
		else
		{
            SelectButtonAnimator.gameObject.SetActive(false);
			NoInternetPanel.SetActive(true);
		}
	}

	private void onGotCatalogVersion()
	{
		PlayFabManager.Instance.PullDownProducts(InitStore);  
	}

	private void cantGetCatalogVersion()
	{
		// The failure is only logged. InitStore isn't reached, so no cards are created.
		Debug.Log("FATAL ERROR: Cannot get CatalogVersion");
	}

 
    private void InitStore()
    {
        Debug.Log("Entering InitStore...");

        // Selecting a card buys at once through OnSelectButton.
        this.CardScrollPanel.CreateCards(PlayFabManager.Instance.GetICardInfos());
        this.CardScrollPanel.OnCardSelected += CardScroller_OnCardSelected;

		Debug.Log ("Cards created");

		List<IAPProduct> asd = PlayFabManager.Instance.AllProducts;

		// Creates one Reign ID per entry of AllProducts, in the same order, each priced with "$"
		// and given the product's own type.
		InAppPurchaseID[] productIDs = new InAppPurchaseID[asd.Count];

		Debug.Log ("Adding " + asd.Count + " products...");
		// drop in the product IDs that will be used in the InAppPurchaseDesc
		for (int n = 0; n < asd.Count; n++) 
		{
			IAPProduct info = asd [n];

			decimal price = info.Price;
			productIDs [n] = new InAppPurchaseID (info.ProductID, price, "$", info.ProductType);

			Debug.Log ("Added product '" + info.ProductID + "'");
		}

		InAppPurchaseDesc desc = new InAppPurchaseDesc ();

		// set testing to true so that it will now ask for dialog when buying
		
		desc.Testing = false;
		// Native cache clearing follows the Testing flag, so with Testing false it is off.
		desc.ClearNativeCache = desc.Testing;

		Debug.Log ("desc.Testing = " + desc.Testing);

		// drop in the ids for each
		desc.Editor_InAppIDs = productIDs;

		// Every platform descriptor shares the same ID array; only iOS and Google Play also get a
		// key.
		desc.WP8_InAppPurchaseAPI = InAppPurchaseAPIs.MicrosoftStore;
		desc.WP8_MicrosoftStore_InAppIDs = productIDs;

		desc.BB10_InAppPurchaseAPI = InAppPurchaseAPIs.BlackBerryWorld;
		desc.BB10_BlackBerryWorld_InAppIDs = productIDs;

		desc.iOS_InAppPurchaseAPI = InAppPurchaseAPIs.iOSAppleStore;
		desc.iOS_AppleStore_InAppIDs = productIDs;
		desc.iOS_AppleStore_SharedSecretKey = iOSSharedSecretKey;

		desc.Android_InAppPurchaseAPI = InAppPurchaseAPIs.AndroidGooglePlay;
		desc.Android_GooglePlay_InAppIDs = productIDs;
		desc.Android_GooglePlay_Base64Key = GooglePlayBase64Key;

		Debug.Log ("Setting GPlay Base64Key length " + GooglePlayBase64Key.Length);
		
		desc.Android_Amazon_InAppIDs = productIDs;

		Debug.Log ("InAppPurchaseManager.Init being called...");

		// create and begin initializing IAP
		InAppPurchaseManager.Init(desc, new InAppPurchaseCreatedCallbackMethod(IAPCreatedCallback));
    }

	/// <summary>
	/// The success flag is only logged, and interrupted purchases are requested in both cases.
	/// </summary>
	private void IAPCreatedCallback(bool succeeded)
	{
		UnityEngine.Debug.Log ("InAppPurchaseManager: " + succeeded);
		InAppPurchaseManager.MainInAppAPI.AwardInterruptedPurchases (awardInterruptedPurchases);
	}

	// called when an interrupted purchase is found and awarded
	private void awardInterruptedPurchases(string inAppID, bool succeeded)
	{
		// An index of -1 marks an ID that isn't among the registered products, and such results
		// are ignored. Known IDs are only logged, with no coins granted.
		int appIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);

		if(appIndex != -1)
		{
			UnityEngine.Debug.Log("Interrupted Restore Status: " + inAppID + ": " + succeeded + " Index: " + appIndex);

		}
	}

    private void BuyProduct(string productID)
    {
		UnityEngine.Debug.Log ("Calling Reign Buy for ProductID: " + productID);

		// The outcome comes back through buyAppCallback.
		InAppPurchaseManager.MainInAppAPI.Buy(productID, new InAppPurchaseBuyCallbackMethod(buyAppCallback));
    }

	private void buyAppCallback(string inAppID, string receipt, bool succeeded)
	{
		int appIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);

		if(appIndex != -1)
		{
			UnityEngine.Debug.Log("Buy Status: " + inAppID + ": " + succeeded + " Index: " + appIndex);

			if(!string.IsNullOrEmpty(receipt))
			{
				UnityEngine.Debug.Log("Receipt length: " + receipt.Length);
			}

			// Looked up before the success check. An ID without a product leaves this null, so the
			// particles still show on success but no coins follow.
			PurchasedProduct = PlayFabManager.Instance.GetProduct(inAppID);

			if(succeeded == true)
			{
				if (StarParticles != null)
				{
					StarParticles.gameObject.SetActive(true);
				}
					
				if (PurchasedProduct != null)
				{
					UnityEngine.Debug.Log(string.Format("ReceiptToPlayFab: Cat={0}; ItemID={1}; Price={2}", PlayFabManager.Instance.CatalogVersion, inAppID, PurchasedProduct.Price));

                    ValidatePurchaseCallback();
				}
			}
			else
			{
				// The select button is hidden as well, unlike the unknown-ID case below, where
				// only the panel appears.
				UnityEngine.Debug.Log("PURCHASE FAILED!");
				PurchaseCanceledPanel.SetActive(true);

                SelectButtonAnimator.gameObject.SetActive(false);
            }

		}
		else
		{
			UnityEngine.Debug.Log("Failed: " + inAppID);
            PurchaseCanceledPanel.SetActive(true);
        }

        UnityEngine.Debug.Log ("Reign Buy result: " + inAppID + ", " + succeeded);
	}


    void ValidatePurchaseCallback()
    {
		// Hides the loading overlay, then TallyCoins asks PlayFab to add the product's coins.
		PlayFabManager.Instance.HideLoading();

        // * GRANT SOME CS BASIC CURRENCY
		Debug.Log("ValidatePurchaseCallback - TallCoins");
		TallyCoins();

		Debug.Log ("Purchase Validated with PlayFab (EDITOR)!");
    }

    private void errorCallback(PlayFabError error)
    {
		Debug.Log ("Landed in errorCallback");
        PlayFabManager.Instance.HideLoading();
        UnityEngine.Debug.Log("ERROR MESSAGE: " + error.ErrorMessage);
        UnityEngine.Debug.Log("ERROR DETAILS: " + error.ErrorDetails);
    }
   
    private void CardScroller_OnCardSelected(object sender, EventArgs e)
    {
        OnSelectButton();
    }

    public void OnBackButton()
    {
        TransitionToLevel("4VSScreen");
    }

    public void OnSelectButton()
    {
        SelectButtonAnimator.Play("CharSelectButtonPopOut");

        // The product is matched by the scroller's selected item name, and the buy starts right
        // after the pop-out animation is triggered.
        IAPProduct iap = PlayFabManager.Instance.GetProductByName(CardScroller.SelectedItemName);

        UnityEngine.Debug.Log("Selected Product: " + iap.ProductID);

		BuyProduct (iap.ProductID);
    }

    private void TransitionToLevel(string levelName)
    {
        GameSounds.Instance.Play("clickBig");

        CardScroller.DoExitAnimation();

        this.BackButtonAnimator.Play("BackButtonPopOut");
        this.HeaderAnimator.Play("TitlePopOut");

        // The 0.75 s delay lets the exit animations play before the level loads.
        StartCoroutine(DelayThenLoad(0.75F, levelName));
    }

    IEnumerator DelayThenLoad(float loadDelay, string loadScene)
    {
        yield return new WaitForSeconds(loadDelay);
        Application.LoadLevel(loadScene);
    }


    void Update()
    {
        // Escape, which Unity also raises for the Android back button, leaves the store.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackButton();
        }
    }

	void TallyCoins()
	{
        if (PurchasedProduct != null)
        {
            int coinAmount = PurchasedProduct.CoinAward;

            UnityEngine.Debug.Log("TallyCoins: " + coinAmount); 

            UnityEngine.Debug.Log("WE NEED GLOBAL PLAYER SINGLETON '+=' OPERATOR");

            // PlayFab answers with the new balance in onCoinsAdded, or with an error in
            // onCoinsError.
            PlayFabManager.Instance.AddCoins(coinAmount, onCoinsAdded, null, onCoinsError);
        }
	}

    void onCoinsAdded(ModifyUserVirtualCurrencyResult result)
    {
		PlayFabManager.Instance.HideLoading();

		if (CoinTallySound != null) { CoinTallySound.Play(); }

        // For example, a shown total of 120 and a returned balance of 620 give 500, and the global
        // total rises by the same 500.
        int awardAmount = result.Balance - CoinTotal;

		float tallyLength = 3.5F;

		// Both count-ups run for 3.5 s at the same time; CeilToInt keeps each frame a whole
		// number.
		LeanTween.value(gameObject, (float)CoinTotal, (float)result.Balance, tallyLength).setOnUpdate( (float fCoins)=>{

			int coins = Mathf.CeilToInt(fCoins);
			CoinTotal = coins;

		});
			
		LeanTween.value(gameObject, GlobalPlayerInfo.Instance.CoinTotal, (GlobalPlayerInfo.Instance.CoinTotal + awardAmount), tallyLength).setOnUpdate( (float fCoins)=>{

			int coins = Mathf.CeilToInt(fCoins);
			GlobalPlayerInfo.Instance.CoinTotal = coins;

		});

        // Fires 5 s later, after the 3.5 s count-up has finished.
        Invoke("OnBackButton", 5.0F);

    }

	private void StopCoinTallySound()
	{
		if (CoinTallySound != null) { CoinTallySound.Stop(); CoinTallySound = null; }
	}
    void onCoinsError(PlayFabError error)
    {
        // The error is only logged; the shown and global totals stay unchanged.
        UnityEngine.Debug.Log("Error adding purchased coins: " + error.ErrorMessage);
    }
}

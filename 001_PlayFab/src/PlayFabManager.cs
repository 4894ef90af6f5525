using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayFabManager : MonoBehaviour
{
	public string callStatus = "** PlayFab Console ** \n Run on an Android or iOS device to see automatic device ID authentication.";
	
	public string TitleID;
	public static string PlayFabID;
	public static string SessionTicket;
    public static string SessionUsername;

	public static string TitleId = null;
	public static bool IsAuthenticated { get { return !string.IsNullOrEmpty(SessionTicket); } }

	private static PlayFabManager _instance;
    public static PlayFabManager Instance
    {
        get 
		{
			if (_instance == null)
			{
				var _original = Resources.Load("Prefabs/PlayFabManager");
				_instance = ((GameObject)Instantiate(_original)).GetComponent<PlayFabManager>();
			}
            return _instance; 
        }
    }

    public string CatalogVersion;
    public GameObject LoginPanel;
    public InputField LoginUsername;
    public InputField LoginPassword;
    public Text LoginError;
    public GameObject LoginCanceledPanel;
    public GameObject NeedToLoginPanel;
    public float LoginDelay = 2.5f;
    public GameObject RegisterPanel;
    public InputField RegisterUsername;
    public InputField RegisterPassword;
    public InputField RegisterPassword2;
    public InputField RegisterEmail;
    public Text RegisterError;
    public GameObject LoadingPanel;
    public PlayFabLeaderboardUI LeaderboardPanel;
    private UnityAction onTitleDataSuccess = null;
    private UnityAction onTitleDataFail = null;
    private bool bCoinsPushed = false;
    private bool bUserDataPushed = false;

    private string[] leaderboards = { "Points", "MarginOfVictory", "TourneyWins", "CareerWins" };
    private string[] leaderboardNames = new string[] { "POINTS IN A GAME", "MARGIN OF VICTORY", "TOURNAMENT WINS", "CAREER WINS" };
    private int CurrentLeaderboard = 0;

    void Awake()
    {
        if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
        {
            PlayFabSettings.TitleId = TitleID;
        }

    }

    void Start()
    {
        if (_instance == null)
		{
            _instance = this;
			
			GameEvents.Instance.AddListener<PlayerInfoSavedEvent>(OnPlayerInfoSaved);
		}

		if (_instance != this)
		{
			Destroy(gameObject);
		}		
		else
		{
            LoginError.text = string.Empty;
            RegisterError.text = string.Empty;

            if (!IsAuthenticated)
            {
                Debug.Log("Starting Auto-login Process");
                Invoke("TryAutoLogin", 1f);
            }
		}

	}

	void OnDestroy()
	{
		if (_instance == this)
        {
            _instance = null;
        }
	}

    private void onAutoLoginError(PlayFabError error)
    {
        Debug.Log("AutoLogin Error: " + error.ErrorMessage);
        Debug.Log("AutoLogin Error Details: " + error.ErrorDetails);

        HideLoading();

        if (GlobalPlayerInfo.Instance.SocialLoginStatus != SocialUserStatus.CANCELED)
            ShowLogin();
    }

    public void ShowLoading()
    {
        LoadingPanel.SetActive(true);
        Invoke("HideLoading", 10f);
    }

    public void HideLoading()
    {
        LoadingPanel.SetActive(false);
    }

    public void TryAutoLogin()
	{
        if (string.IsNullOrEmpty(GlobalPlayerInfo.Instance.AutoLoginUsername))
        {
            Debug.Log("Auto Logging in with Android Device ID...");
            // Nothing typed before is taken for this login's name.
            LoginUsername.text = string.Empty;

            var request = new LoginWithAndroidDeviceIDRequest
            {
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
                OS = SystemInfo.operatingSystem,
                AndroidDevice = SystemInfo.deviceModel,
                CreateAccount = true
            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, onLoginSuccess, onLoginError);
        }
        else
        {
            LoginWithUsernamePassword();
        }
	}

    public void LoginWithUsernamePassword()
    {
        Debug.Log("Login with username password");
        Debug.Log("AutoLoginUsername: " + GlobalPlayerInfo.Instance.AutoLoginUsername);
        Debug.Log("AutoLoginPassword set: " + !string.IsNullOrEmpty(GlobalPlayerInfo.Instance.AutoLoginPassword));

        if (!string.IsNullOrEmpty(GlobalPlayerInfo.Instance.AutoLoginUsername) && !string.IsNullOrEmpty(GlobalPlayerInfo.Instance.AutoLoginPassword))
        {
            LoginUsername.text = GlobalPlayerInfo.Instance.AutoLoginUsername;
            LoginPassword.text = GlobalPlayerInfo.Instance.AutoLoginPassword;
            ShowLoading();

            Debug.Log("Attempting login with '" + GlobalPlayerInfo.Instance.AutoLoginUsername + "'");

            var request = new LoginWithPlayFabRequest
            {
                TitleId = TitleId,
                Username = GlobalPlayerInfo.Instance.AutoLoginUsername,
                Password = GlobalPlayerInfo.Instance.AutoLoginPassword
            };
            PlayFabClientAPI.LoginWithPlayFab(request, onLoginSuccess, onAutoLoginError);
        }
        else if (GlobalPlayerInfo.Instance.SocialLoginStatus != SocialUserStatus.CANCELED)
        {
            Debug.Log("Opening login dialog...");

            LoginUsername.text = GlobalPlayerInfo.Instance.AutoLoginUsername;
            LoginPassword.text = GlobalPlayerInfo.Instance.AutoLoginPassword;
            Invoke("ShowLogin", LoginDelay);
        }
        else
        {
            Debug.Log("Sorry, can't try to login - canceled");

            HideLoading();
            GameEvents.Instance.Raise(new PlayerNotLoggedInEvent());
        }
    }

    public void onSignInClick()
    {
        ShowLoading();

        GlobalPlayerInfo.Instance.SaveLoginInfo(GlobalPlayerInfo.Instance.AutoLoginUsername, GlobalPlayerInfo.Instance.AutoLoginPassword);
        TryAutoLogin();
    }

    public void onSignOutClick()
    {
        SessionTicket = string.Empty;
        SessionUsername = string.Empty;
        GameEvents.Instance.Raise(new PlayerNotLoggedInEvent());
    }

    public void ShowLogin()
    {
        HideLoading();
        LoginPanel.SetActive(true);
    }

    public void onLoginClick()
    {
        ShowLoading();

        var request = new LoginWithPlayFabRequest
        {
            TitleId = TitleId,
            Username = LoginUsername.text,
            Password = LoginPassword.text
        };
        PlayFabClientAPI.LoginWithPlayFab(request, onLoginSuccess, onLoginError);
    }

    public void onLoginCancel()
    {
        if (LoginPanel != null)
            LoginPanel.SetActive(false);

        GameEvents.Instance.Raise(new PlayerNotLoggedInEvent());

        if (IsAuthenticated)
        {

            PullDownPlayerInfo(GlobalPlayerInfo.Instance);   
        }

        Invoke("ShowLoginCanceled", 1.5f);
    }

    public void ShowLoginCanceled()
    {
        if (LoginCanceledPanel != null)
            LoginCanceledPanel.SetActive(true);
    }

    public void OnLoginCanceledOKClick()
    {
        if (LoginCanceledPanel != null)
            LoginCanceledPanel.GetComponent<Animator>().Play("LoginCanceledClose");

        Invoke("HideLoginCanceled", 2f);
    }

    public void HideLoginCanceled()
    {
        if (LoginCanceledPanel != null)
            LoginCanceledPanel.SetActive(false);
    }

    public void ShowNeedToLogin()
    {
        if (NeedToLoginPanel != null)
            NeedToLoginPanel.SetActive(true);
    }

    public void OnNeedToLoginOKClick()
    {
        if (NeedToLoginPanel != null)
            NeedToLoginPanel.GetComponent<Animator>().Play("LoginCanceledClose");

        Invoke("HideNeedToLogin", 2f);
    }

    public void HideNeedToLogin()
    {
        if (NeedToLoginPanel != null)
            NeedToLoginPanel.SetActive(false);
    }

    public bool WasDeviceLogin
    {
        get { return !string.IsNullOrEmpty(PlayFabID) && string.IsNullOrEmpty(LoginUsername.text); }
    }

    private void onLoginSuccess(LoginResult result)
    {
        callStatus = string.Format("PlayFab Authentication Successful! -- Player ID:{0}", result.PlayFabId);
        Debug.Log(callStatus);
        Debug.Log("onLoginSuccess: " + LoginUsername.text);

        PlayFabID = result.PlayFabId;
        SessionTicket = result.SessionTicket;
        SessionUsername = LoginUsername.text;

        if (WasDeviceLogin)
        {
            Debug.Log("Login was device login");
            GameEvents.Instance.Raise(new PlayerLoggedInEvent() { Username = string.Empty, Password = string.Empty });
            LoginWithUsernamePassword();            
        }
        else
        {
			PullDownPlayerInfo(GlobalPlayerInfo.Instance);

            if (LoginPanel != null)
                LoginPanel.SetActive(false);

            GameEvents.Instance.Raise(new PlayerLoggedInEvent() { Username = LoginUsername.text, Password = LoginPassword.text });
        }

    }

    private void onLoginError(PlayFabError error)
    {
        HideLoading();

        callStatus = string.Format("Error {0}: {1}", error.HttpCode, error.ErrorMessage);
        Debug.Log(callStatus);
        
        if (error.Error == PlayFabErrorCode.InvalidParams)
        {
            if (LoginError != null)
                LoginError.text = "Bad username or password.  Try again.";
        }
        else
        {
            if (LoginError != null)
                LoginError.text = error.ErrorMessage;
        }
    }

    public void onRegisterClick()
    {
        LoginPanel.SetActive(false);
        RegisterPanel.SetActive(true);
    }

    public void onRegisterCancel()
    {
        LoginPanel.SetActive(true);
        RegisterPanel.SetActive(false);
    }

    public void onCreateUserClick()
    {
        if (string.IsNullOrEmpty(RegisterUsername.text))
        {
            RegisterError.text = "Please enter a username";
            return;
        }

        if (string.IsNullOrEmpty(RegisterPassword.text))
        {
            RegisterError.text = "Please enter a password";
            return;
        }
        
        if (RegisterPassword.text != RegisterPassword2.text)
        {
            RegisterError.text = "Confirm PW does not match Password";
            return;
        }

        ShowLoading();
        bCoinsPushed = false;

        // if we are authenticated, then the user was logged in using device anonymous
        // now we need to attach the username and password to this device anonymous account
        if (IsAuthenticated && string.IsNullOrEmpty(SessionUsername))
        {
            var addRequest = new AddUsernamePasswordRequest()
            {
                Username = RegisterUsername.text,
                Password = RegisterPassword.text,
                Email = RegisterEmail.text
            };
            PlayFabClientAPI.AddUsernamePassword(addRequest, onAddedUserName, onAddUserNameError);
        }
        else
        {
            var request = new RegisterPlayFabUserRequest
            {
                TitleId = TitleId,
                Username = RegisterUsername.text,
                Password = RegisterPassword.text,
                Email = RegisterEmail.text,
                Origination = GetOrigination(),
                RequireBothUsernameAndEmail = false
            };
            PlayFabClientAPI.RegisterPlayFabUser(request, onCreateUserSuccess, onCreateUserError);
        }
    }

    private void onAddedUserName(AddUsernamePasswordResult result)
    {
        Debug.Log("Added username '" + result.Username + "' to existing anonymous account");
        // The device account already holds the coins earned while signed in with it.
        bCoinsPushed = true;

        onCreateUserSuccess(new RegisterPlayFabUserResult()
        {
            PlayFabId = PlayFabID,
            SessionTicket = SessionTicket,
            Username = result.Username
        });

    }

    private void onAddUserNameError(PlayFabError error)
    {
        Debug.Log("Failed to add username to existing anonymous account, trying RegisterPlayFabUser");

        var request = new RegisterPlayFabUserRequest
        {
            TitleId = TitleId,
            Username = RegisterUsername.text,
            Password = RegisterPassword.text,
            Email = RegisterEmail.text,
            Origination = GetOrigination()
        };
        PlayFabClientAPI.RegisterPlayFabUser(request, onCreateUserSuccess, onCreateUserError);
    }

    private string GetOrigination()
    {
        string origination = "Unknown";
        origination = "Android";
            
        return origination;
    }

    public void onCreateUserSuccess(RegisterPlayFabUserResult result)
    {
        Debug.Log("onCreateUserSucess");
        PlayFabID = result.PlayFabId;
        SessionTicket = result.SessionTicket;
        SessionUsername = (result as RegisterPlayFabUserResult).Username;

        if (RegisterPanel != null)
            RegisterPanel.SetActive(false);

        GlobalPlayerInfo.Instance.CurrentLoggedInUser = string.Empty;
        GlobalPlayerInfo.Instance.Load();
        GlobalPlayerInfo.Instance.CurrentLoggedInUser = SessionUsername;
        PushLocalPlayerInfoAfterCreateAccount();

        HideLoading();

        GameEvents.Instance.Raise(new PlayerLoggedInEvent() { Username = result.Username, Password = RegisterPassword.text});
    }

    public void onCreateUserError(PlayFabError error)
    {
        HideLoading();
        RegisterError.text = error.ErrorMessage;
    }

    public void PullDownTitleData(UnityAction onSuccess, UnityAction onFail)
    {
        var request = new GetTitleDataRequest();
        request.Keys = new List<string>();
        request.Keys.Add("CurrentCatalogVersion");

        onTitleDataSuccess = onSuccess;
        onTitleDataFail = onFail;

        PlayFabClientAPI.GetTitleData(request, getTitleDataCallback, getTitleDataError);
    }

    private void getTitleDataCallback(GetTitleDataResult result)
    {
        Debug.Log("Got Title Data");

        CatalogVersion = result.Data["CurrentCatalogVersion"];
        Debug.Log("CatalogVersion = " + CatalogVersion.ToString());

        if (onTitleDataSuccess != null)
            onTitleDataSuccess();
    }

    private void getTitleDataError(PlayFabError error)
    {
        Debug.Log("Eror getting title data: " + error.Error);

        if (onTitleDataFail != null)
            onTitleDataFail();
    }

	public void PullDownPlayerInfo(GlobalPlayerInfo pi)
	{
        if (!string.IsNullOrEmpty(SessionTicket))
        {
            ShowLoading();

            Debug.Log("Requestiong user data from server...");

            pi.CurrentLoggedInUser = SessionUsername;

            var request = new GetUserCombinedInfoRequest();
            request.GetVirtualCurrency = true;
            request.GetUserData = true;
            request.UserDataKeys = new List<string>() {
                "MyPlayers",
                "MyCards",
                "Tournaments",
                "TotalWins",
            };
            PlayFabClientAPI.GetUserCombinedInfo(request, getUserDataCallback, getUserDataError);
        }
	}

    private void getUserDataCallback(GetUserCombinedInfoResult result)
    {
        Debug.Log("getUserDataCallback for '" + result.AccountInfo.Username + "'");

        if (string.IsNullOrEmpty(result.AccountInfo.Username))
        {
            Debug.Log("Username is blank, Requesting login");
            LoginWithUsernamePassword();
            return;
        }

        if (result.AccountInfo.Username != GlobalPlayerInfo.Instance.CurrentLoggedInUser)
        {
            GlobalPlayerInfo.Instance.CurrentLoggedInUser = result.AccountInfo.Username;
            // The login fields may hold what was typed before a cancel, so no credentials go with it.
            GameEvents.Instance.Raise(new PlayerLoggedInEvent(){ Username = string.Empty, Password = string.Empty});
        }

        Debug.Log("Received user data from server");

        int coins = result.VirtualCurrency.ContainsKey("GC") ? result.VirtualCurrency["GC"] : 0;
        Debug.Log("Setting coins to " + coins.ToString());
        GlobalPlayerInfo.Instance.CoinTotal = coins;

        if (result.Data.ContainsKey("MyCards"))
        {
            GlobalPlayerInfo.Instance.DeserializeMyCards(result.Data["MyCards"].Value);
        }
        else
        {
            GlobalPlayerInfo.Instance.SetToDefaultMyCards();
        }

        if (result.Data.ContainsKey("MyPlayers"))
        {
            GlobalPlayerInfo.Instance.DeserializeMyPlayers(result.Data["MyPlayers"].Value);
        }
        else
        {
            GlobalPlayerInfo.Instance.SetToDefaultMyPlayers();
        }

        if (result.Data.ContainsKey("Tournaments"))
        {
            GlobalPlayerInfo.Instance.DeserializeTournaments(result.Data["Tournaments"].Value);
        }
        else
        {
            GlobalPlayerInfo.Instance.SetToDefaultTournaments();
        }

        if (result.Data.ContainsKey("TotalWins"))
        {
            int lifetimeWins = System.Convert.ToInt32(result.Data["TotalWins"].Value);
            if (lifetimeWins > GlobalPlayerInfo.Instance.CareerWins)
            {
                GlobalPlayerInfo.Instance.CareerWins = lifetimeWins;
            }
        }

        HideLoading();
    }

    private void getUserDataError(PlayFabError error)
    {
        Debug.Log("Error getting user data from server: " + error.ErrorMessage);
        Debug.Log("Loading from local");

        GlobalPlayerInfo.Instance.Load();
        HideLoading();
    }

    private void OnPlayerInfoSaved(PlayerInfoSavedEvent e)
    {
        SetUserData(GlobalPlayerInfo.Instance, null, null);
    }

    /// <summary>
    /// Sets user data method.
    /// </summary>
    /// <param name="pi"> Player information object holding user data.</param>
    /// <param name="updateUserDataCallback"> Called when user data is successfully set.</param>
    /// <param name="updateUserDataError"> Called when user data fails to set.</param>
	public void SetUserData(GlobalPlayerInfo pi, PlayFabClientAPI.UpdateUserDataCallback updateUserDataCallback = null, ErrorCallback updateUserDataError = null)
	{
        Debug.Log("XXXXX SetUserData Called XXXXX");

        if (IsAuthenticated)
        {
            Dictionary<string, string> data = pi.GetUserData();

            var request = new UpdateUserDataRequest()
            {
                Data = data
            };
            PlayFabClientAPI.UpdateUserData(request, updateUserDataCallback, updateUserDataError);

            Debug.Log("XXXXX SetUserData Completed XXXXX");
        }
	}

	public void AddCoins(int coins, PlayFabClientAPI.AddUserVirtualCurrencyCallback onCoinsAdded = null, PlayFabClientAPI.SubtractUserVirtualCurrencyCallback onCoinsRemoved = null, ErrorCallback onCoinsError = null)
    {
        if (!string.IsNullOrEmpty(SessionTicket))
        {
            if (coins > 0)
            {
                var request = new AddUserVirtualCurrencyRequest();
                request.Amount = coins;
                request.VirtualCurrency = "GC";
                PlayFabClientAPI.AddUserVirtualCurrency(request, onCoinsAdded, onCoinsError);
            } else if (coins < 0) {
                var request = new SubtractUserVirtualCurrencyRequest();
                request.Amount = Mathf.Abs(coins);
                request.VirtualCurrency = "GC";
                PlayFabClientAPI.SubtractUserVirtualCurrency(request, onCoinsRemoved, onCoinsError);
            }
        }
    }

	private int getUserDataInt(Dictionary<string,UserDataRecord> data, string key, int defaultValue = 0)
	{
		int value = defaultValue;
		
		if(data.ContainsKey(key))
		{
			int.TryParse(data[key].Value, out value );
		}
		return value;
	}

	public void PushLocalPlayerInfoAfterCreateAccount()
	{
        Debug.Log("Pushing local data, coins: " + GlobalPlayerInfo.Instance.Coins.ToString());
        if (!bCoinsPushed) AddCoins(GlobalPlayerInfo.Instance.Coins, onCoinsPushed, null, onCoinPushError);
        Debug.Log("Pushing local data, UserData: " + GlobalPlayerInfo.Instance.Coins.ToString());
        SetUserData(GlobalPlayerInfo.Instance, onUserDataPushed, onUserDataError);
	}


    private void onCoinsPushed(ModifyUserVirtualCurrencyResult result)
    {
        bCoinsPushed = true;
    }

    private void onCoinPushError(PlayFabError err)
    {
        bCoinsPushed = true;
    }

    private void onUserDataPushed(UpdateUserDataResult result)
    {
        bUserDataPushed = true;
    }

    private void onUserDataError(PlayFabError err)
    {
        bUserDataPushed = true;
    }

	//-- Leaderboards --//
	
	
	public void ShowLeaderboards()
	{
        if (string.IsNullOrEmpty(GlobalPlayerInfo.Instance.CurrentLoggedInUser))
        {
            NeedToLoginPanel.SetActive(true);
        }
        else
        {
            LeaderboardPanel.gameObject.SetActive(true);
            LeaderboardPanel.Init(leaderboards[CurrentLeaderboard], leaderboardNames[CurrentLeaderboard]);
        }
	}

    public void OnNextLeaderboard()
    {
        CurrentLeaderboard++;
        if (CurrentLeaderboard >= leaderboards.Length)
        {
            CurrentLeaderboard = 0;
        }

        ShowLeaderboards();
    }

    public void OnPrevLeaderboard()
    {
        CurrentLeaderboard--;
        if (CurrentLeaderboard < 0)
        {
            CurrentLeaderboard = leaderboards.Length - 1;
        }

        ShowLeaderboards();
    }

    public List<IAPProduct> AllProducts { get; private set; }
    public ProductInfo[] Products;
    private int NumSpritesLoaded = 0;
    private int NumSpritesToLoad = 0;
    private UnityAction onProductsDownloaded;

    public void PullDownProducts(UnityAction onDownloaded)
    {
        ShowLoading();

        AllProducts = new List<IAPProduct>();
        onProductsDownloaded = onDownloaded;

        PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest()
            {
                CatalogVersion = CatalogVersion,
            }, 
            onGetProducts, 
            onGetProductsError);
    }

    private void onGetProducts(GetCatalogItemsResult result)
    {
        AllProducts = new List<IAPProduct>();

        string productFilter = "FOR_SALE";

        #if UNITY_ANDROID
        productFilter = "FOR_SALE";
        #elif UNITY_IOS
        productFilter = "FOR_SALE_IOS";
        #endif

        List<CatalogItem> products = (from p in result.Catalog
                                      where p.Tags != null && p.Tags.Contains(productFilter)
                                      select p).ToList();

        NumSpritesToLoad = 0;
        foreach (CatalogItem item in products)
        {
            double price = System.Math.Round((System.Convert.ToDouble(item.VirtualCurrencyPrices["RM"]) * 0.01), 2);
            decimal localePrice = System.Convert.ToDecimal(price);
            int coinAward = ParseCoinAward(item.CustomData);

            IAPProduct iap = new IAPProduct(item.ItemId, item.DisplayName, localePrice, coinAward);
            AllProducts.Add(iap);

            NumSpritesToLoad++;
            StartCoroutine(LoadIAPSprite(iap));
        }

        NumSpritesLoaded = 0;
        StartCoroutine(WaitForSprites(NumSpritesToLoad));
    }

    private int ParseCoinAward(string customData)
    {
        int coinAward = 0;

        if (!string.IsNullOrEmpty(customData))
        {
            // From the following customData:
            // {"Image":"products/50CoinPack.png","CoinAward":"50"}
            // Matched value is 50 and is the CoinAward that will be parsed
            Match m = Regex.Match(customData, "\"CoinAward\":\"(?<CoinAward>\\d+)\"");
            if (m.Success && m.Groups.Count > 0)
            {
                try
                {
                    coinAward = System.Convert.ToInt32(m.Groups["CoinAward"].Value);
                }
                catch (System.Exception ex)
                {
                    Debug.Log("Error parsing CoinAward:" + ex.Message);
                }
            }
        }

        return coinAward;
    }

    private IEnumerator WaitForSprites(int numSprites)
    {
        while (NumSpritesLoaded < numSprites)
        {
            yield return new WaitForSeconds(.5f);
        }

        HideLoading();
        onProductsDownloaded();
    }

    private IEnumerator LoadIAPSprite(IAPProduct iap)
    {
        Debug.Log("Loading IAPSprite: " + iap.CardName);

        string spriteName = string.Format("ProductCard_{0}", iap.CardName.Replace(" ", string.Empty).Replace(",", string.Empty));

        Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);

        string url = string.Format("http://scores.gamestudio.example/products/{0}.png", spriteName);
        WWW www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture(texture);
        www.Dispose();

        Debug.Log("Texture size: " + texture.width.ToString() + " : " + texture.height.ToString());

        iap.SetSprite(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 100));
        NumSpritesLoaded++;
    }

    private void onGetProductsError(PlayFabError error)
    {
        HideLoading();
        onProductsDownloaded();
    }

    public List<ICardInfo> GetICardInfos()
    {
        List<ICardInfo> cards = new List<ICardInfo>();

        foreach (ICardInfo c in AllProducts)
        {
            cards.Add (c);
        }
        return cards;
    }

    public IAPProduct GetProduct(string productID)
    {
        return AllProducts.Where(p => p.ProductID == productID).FirstOrDefault();
    }

    public IAPProduct GetProductByName(string name)
    {
        return AllProducts.Where(p => p.CardName.ToLower() == name.ToLower()).FirstOrDefault();
    }

    public void ValidateGooglePurchase(string productID, string receipt, PlayFabClientAPI.ValidateGooglePlayPurchaseCallback validateCallback, ErrorCallback errorCallback)
    {
        IAPProduct prod = GetProduct(productID);
        if (prod != null)
        {
            var request = new ValidateGooglePlayPurchaseRequest()
            {
                ReceiptJson = receipt,
                Signature = string.Empty
            };
            PlayFabClientAPI.ValidateGooglePlayPurchase(request, validateCallback, errorCallback);
        }
    }

    public void ValidateIOSPurchase(string productID, string receipt, PlayFabClientAPI.ValidateIOSReceiptCallback validateCallback, ErrorCallback errorCallback)
    {
        IAPProduct prod = GetProduct(productID);
        if (prod != null)
        {
            var request = new ValidateIOSReceiptRequest()
            {
                CurrencyCode = string.Empty,
                PurchasePrice = prod.PlayFabPrice,
                ReceiptData = receipt
            };
            PlayFabClientAPI.ValidateIOSReceipt(request, validateCallback, errorCallback);
        }
    }
}

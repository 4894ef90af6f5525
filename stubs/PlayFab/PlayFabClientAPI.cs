// PlayFab SDK stand-in: the client API in the old callback style, calling the in-process PlayFabServer (not PlayFab's code).
using System;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public delegate void LoginWithAndroidDeviceIDCallback(LoginResult result);
        public delegate void LoginWithPlayFabCallback(LoginResult result);
        public delegate void AddUsernamePasswordCallback(AddUsernamePasswordResult result);
        public delegate void RegisterPlayFabUserCallback(RegisterPlayFabUserResult result);
        public delegate void GetTitleDataCallback(GetTitleDataResult result);
        public delegate void GetUserCombinedInfoCallback(GetUserCombinedInfoResult result);
        public delegate void UpdateUserDataCallback(UpdateUserDataResult result);
        public delegate void AddUserVirtualCurrencyCallback(ModifyUserVirtualCurrencyResult result);
        public delegate void SubtractUserVirtualCurrencyCallback(ModifyUserVirtualCurrencyResult result);
        public delegate void GetCatalogItemsCallback(GetCatalogItemsResult result);
        public delegate void UpdateUserStatisticsCallback(UpdateUserStatisticsResult result);
        public delegate void GetLeaderboardCallback(GetLeaderboardResult result);
        public delegate void ValidateGooglePlayPurchaseCallback(ValidateGooglePlayPurchaseResult result);
        public delegate void ValidateIOSReceiptCallback(ValidateIOSReceiptResult result);

        // The session ticket the SDK sends with every call after a login.
        internal static string AuthKey;

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, LoginWithAndroidDeviceIDCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => Remember(PlayFabServer.LoginWithAndroidDeviceID(request)), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, LoginWithPlayFabCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => Remember(PlayFabServer.LoginWithPlayFab(request)), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, RegisterPlayFabUserCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => Remember(PlayFabServer.RegisterPlayFabUser(request)), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, AddUsernamePasswordCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.AddUsernamePassword(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, GetTitleDataCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.GetTitleData(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void GetUserCombinedInfo(GetUserCombinedInfoRequest request, GetUserCombinedInfoCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.GetUserCombinedInfo(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, UpdateUserDataCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.UpdateUserData(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, AddUserVirtualCurrencyCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.ModifyCurrency(AuthKey, request.VirtualCurrency, request.Amount, false), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, SubtractUserVirtualCurrencyCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.ModifyCurrency(AuthKey, request.VirtualCurrency, request.Amount, true), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, GetCatalogItemsCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.GetCatalogItems(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void UpdateUserStatistics(UpdateUserStatisticsRequest request, UpdateUserStatisticsCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.UpdateUserStatistics(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, GetLeaderboardCallback resultCallback, ErrorCallback errorCallback)
        {
            Call(() => PlayFabServer.GetLeaderboard(AuthKey, request), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, ValidateGooglePlayPurchaseCallback resultCallback, ErrorCallback errorCallback)
        {
            // The request is ignored here, unlike PlayFab, which sends its receipt and signature
            // to be checked against Google Play.
            Call(() => PlayFabServer.ValidateReceipt<ValidateGooglePlayPurchaseResult>(AuthKey), r => resultCallback?.Invoke(r), errorCallback);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, ValidateIOSReceiptCallback resultCallback, ErrorCallback errorCallback)
        {
            // The request is ignored here, unlike PlayFab, which sends its receipt to be checked
            // for iOS.
            Call(() => PlayFabServer.ValidateReceipt<ValidateIOSReceiptResult>(AuthKey), r => resultCallback?.Invoke(r), errorCallback);
        }

        static LoginResult Remember(LoginResult result)
        {
            AuthKey = result.SessionTicket;
            return result;
        }

        static RegisterPlayFabUserResult Remember(RegisterPlayFabUserResult result)
        {
            AuthKey = result.SessionTicket;
            return result;
        }

        // Runs the call at once and answers through one of the two callbacks (either may be null).
        static void Call<T>(Func<T> call, Action<T> resultCallback, ErrorCallback errorCallback)
        {
            T result;
            try
            {
                // Unlike PlayFab's SDK, which sends each request over the network and answers
                // later, this stub runs the call and its callback before returning.
                result = call();
            }
            catch (PlayFabServer.Refusal refusal)
            {
                errorCallback?.Invoke(refusal.Error);
                return;
            }
            resultCallback(result);
        }
    }
}

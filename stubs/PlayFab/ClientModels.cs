// PlayFab SDK stand-in: the client request/result models the game uses (written from its call sites, not PlayFab's code).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// This stub's enum has no members, unlike PlayFab's, which names the origins an account can
    /// come from.
    /// </summary>
    public enum UserOrigination { }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId { get; set; }
        public string OS { get; set; }
        public string AndroidDevice { get; set; }
        public bool? CreateAccount { get; set; }
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// PlayFab's LoginResult carries more than these two values, such as NewlyCreated; this stub
    /// has only the id and the ticket.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
    }

    public class AddUsernamePasswordRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
    }

    public class AddUsernamePasswordResult
    {
        public string Username { get; set; }
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Origination { get; set; }
        public bool? RequireBothUsernameAndEmail { get; set; }
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
        public string Username { get; set; }
    }

    public class GetTitleDataRequest
    {
        public List<string> Keys { get; set; }
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data { get; set; }
    }

    public class GetUserCombinedInfoRequest
    {
        public bool? GetVirtualCurrency { get; set; }
        public bool? GetUserData { get; set; }
        public List<string> UserDataKeys { get; set; }
    }

    public class GetUserCombinedInfoResult
    {
        public UserAccountInfo AccountInfo { get; set; }
        public Dictionary<string, int> VirtualCurrency { get; set; }
        public Dictionary<string, UserDataRecord> Data { get; set; }
    }

    public class UserAccountInfo
    {
        public string Username { get; set; }
    }

    public class UserDataRecord
    {
        public string Value { get; set; }
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data { get; set; }
    }

    public class UpdateUserDataResult
    {
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency { get; set; }
        public int Amount { get; set; }
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency { get; set; }
        public int Amount { get; set; }
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public int Balance { get; set; }
    }

    public class GetCatalogItemsRequest
    {
        public string CatalogVersion { get; set; }
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog { get; set; }
    }

    public class CatalogItem
    {
        public string ItemId { get; set; }
        public string ItemClass { get; set; }
        public string DisplayName { get; set; }
        public List<string> Tags { get; set; }
        public Dictionary<string, uint> VirtualCurrencyPrices { get; set; }
        public string CustomData { get; set; }
    }

    public class UpdateUserStatisticsRequest
    {
        public Dictionary<string, int> UserStatistics { get; set; }
    }

    public class UpdateUserStatisticsResult
    {
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName { get; set; }
        public int StartPosition { get; set; }
        public int? MaxResultsCount { get; set; }
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard { get; set; }
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId { get; set; }
        public string DisplayName { get; set; }
        public int StatValue { get; set; }
        public int Position { get; set; }
    }
}

// PlayFab SDK stand-in: settings, error codes and the error callback (written from the game's call sites, not PlayFab's code).
namespace PlayFab
{
    public delegate void ErrorCallback(PlayFabError error);

    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams,
        InvalidTitleId,
        NotAuthenticated,
        AccountNotFound,
        InvalidUsernameOrPassword,
        UsernameNotAvailable,
        EmailAddressNotAvailable,
        InsufficientFunds,
        InvalidReceipt
    }
}

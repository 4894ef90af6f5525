/// <summary>
/// Login state kept with the saved credentials. CANCELED stops the login dialog from opening by
/// itself until the player signs in again.
/// </summary>
public enum SocialUserStatus
{
    NONE,
    LOGGED_IN,
    CANCELED
}

using UnityEngine;

/// <summary>
/// Holds the stats of the character a player object plays.
/// </summary>
public class PlayerInfoComponent : MonoBehaviour
{
    public PlayerInfo Info;

    /// <summary>
    /// Loads the definition from Resources; a missing or unreadable one keeps the current Info.
    /// For the user's current player the owned copy's Jump, Shoot and Speed replace the definition's,
    /// so boosts bought on the versus screen count in the match.
    /// </summary>
    public void LoadInfoFromResources(string filename)
    {
        PlayerInfo info = IOUtil.DeserializeFromTextResource<PlayerInfo>(filename);
        if (info == null) return;

        if (info.PlayerName == GlobalPlayerInfo.Instance.CurrentPlayer)
        {
            PlayerInfo owned = GlobalPlayerInfo.Instance.GetMyPlayerInfo(info.PlayerName);
            if (owned != null)
            {
                info.Jump = owned.Jump;
                info.Shoot = owned.Shoot;
                info.Speed = owned.Speed;
            }
        }
        Info = info;
    }
}

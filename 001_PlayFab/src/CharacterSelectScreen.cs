using UnityEngine;

/// <summary>
/// Tournament character select: steps through the owned players and takes the chosen one to the
/// bracket.
/// </summary>
public class CharacterSelectScreen : MonoBehaviour
{
    public VsPlayerPanel PlayerPanel;

    void Start()
    {
        UIUtil.CurrentLoadLevel = "2CharacterSelect";

        // A tournament is played by one user against the computer, whatever the last quick game was.
        GlobalPlayerInfo.Instance.CurPlayerCount = 1;

        PlayerPanel.Init(GlobalPlayerInfo.Instance.CurrentPlayerInfo, GlobalPlayerInfo.Instance.MyPlayers.Count > 1);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBack();
        }
    }

    public void OnNextPlayer()
    {
        GameSounds.Instance.Play("click");

        LoadPlayer(GlobalPlayerInfo.Instance.GetNextPlayer());
    }

    public void OnPrevPlayer()
    {
        GameSounds.Instance.Play("click");

        LoadPlayer(GlobalPlayerInfo.Instance.GetPrevPlayer());
    }

    void LoadPlayer(PlayerInfo pi)
    {
        GlobalPlayerInfo.Instance.CurrentPlayer = pi.PlayerName;

        PlayerPanel.Init(pi, true);
    }

    public void OnSelect()
    {
        GameSounds.Instance.Play("clickBig");

        GlobalPlayerInfo.Instance.CurrentPlayer = GlobalPlayerInfo.Instance.CurrentPlayerInfo.PlayerName;
        UIUtil.FadeToLevel("3Tournament");
    }

    public void OnBack()
    {
        GameSounds.Instance.Play("clickSmall");

        UIUtil.FadeToLevel("1MainMenu");
    }
}

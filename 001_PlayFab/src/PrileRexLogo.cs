/*
 * Shows the splash screen. On Awake it starts a two-second fade, counts and saves a new session,
 * and schedules the main menu after three seconds. Pressing any button loads the menu sooner.
 */
using UnityEngine;

/// <summary>
/// First splash "screen".
/// </summary>
public class PrileRexLogo : MonoBehaviour
{
    bool LoadPlayersReturned;

    void Start()
    {
    }

    void Awake()
    {
        Fader.Instance.FadeOut(2.0f);
        Invoke("LoadNextLevel", 3f);
        RecordNewSession();
    }

    private void onPlayersLoaded()
    {
        LoadPlayersReturned = true;
    }

    public void LoadNextLevel()
    {
        GlobalContent g = GlobalContent.Instance;
        GlobalPlayerInfo p = GlobalPlayerInfo.Instance;
        UIUtil.FadeToLevel("1MainMenu");
    }

    public static void RecordNewSession()
    {
        GlobalPlayerInfo.Instance.SessionCount += 1;
        GlobalPlayerInfo.Instance.Save();
    }

    public void Update()
    {
        if (GlobalInput.GetAnyButton())
        {
            LoadNextLevel();
        }
    }
}

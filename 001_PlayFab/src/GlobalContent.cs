using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Content and settings shared by every profile on the device: all characters, unlocked names,
/// volumes, language and the banner ad. Created on first use and kept across scenes.
/// </summary>
public class GlobalContent : MonoBehaviour
{
    public const int SPIN_COST = 100;

    /// <summary>
    /// XML list of every character name, in display order; each has a definition at
    /// PlayerInfo.Filename(name).
    /// </summary>
    const string PlayerListResource = "SavedDefinitions/Players";

    static GlobalContent _instance;
    public static GlobalContent Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GlobalContent");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<GlobalContent>();
                _instance.Load();
            }
            return _instance;
        }
    }

    public List<PlayerInfo> AllPlayers = new List<PlayerInfo>();
    public List<string> AllPlayerNames = new List<string>();
    public List<string> UnlockedPlayerNames = new List<string>();

    public float MusicVolume { get; private set; }
    public float SFXVolume { get; private set; }
    public bool MusicEnabled { get; private set; }
    public string CurrentLanguage { get; private set; }
    public bool BannerAdShown { get; private set; }

    public PlayerInfo GetPlayerInfo(string playerName)
    {
        return AllPlayers.FirstOrDefault(p => string.Equals(p.PlayerName, playerName, System.StringComparison.OrdinalIgnoreCase));
    }

    public void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
    }

    /// <summary>
    /// Also applied to the listener at once, so the change is heard while the slider moves.
    /// </summary>
    public void SetSFXVolume(float volume)
    {
        SFXVolume = volume;
        AudioListener.volume = volume;
    }

    /// <summary>
    /// Music is switched off while a match is paused.
    /// </summary>
    public void SetMusicEnabled(bool enabled)
    {
        MusicEnabled = enabled;
    }

    public void SetCurrentLanguage(string language)
    {
        CurrentLanguage = language;
    }

    /// <summary>
    /// The ad service has no banner call, so only the wish to show one is kept (and logged).
    /// </summary>
    public void ShowBannerAd(bool show)
    {
        BannerAdShown = show;
        Debug.Log("Banner ad " + (show ? "shown" : "hidden"));
    }

    public void Save()
    {
        PlayerPrefs.SetFloat("Content/MusicVolume", MusicVolume);
        PlayerPrefs.SetFloat("Content/SFXVolume", SFXVolume);
        PlayerPrefs.SetString("Content/Language", CurrentLanguage);
        PlayerPrefs.SetString("Content/UnlockedPlayers", string.Join(",", UnlockedPlayerNames));
        PlayerPrefs.Save();
    }

    void Load()
    {
        MusicVolume = PlayerPrefs.GetFloat("Content/MusicVolume", 1f);
        SFXVolume = PlayerPrefs.GetFloat("Content/SFXVolume", 1f);
        MusicEnabled = true;
        CurrentLanguage = PlayerPrefs.GetString("Content/Language", "English");
        UnlockedPlayerNames = PlayerPrefs.GetString("Content/UnlockedPlayers", string.Empty)
            .Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();

        List<string> names = IOUtil.DeserializeFromTextResource<List<string>>(PlayerListResource) ?? new List<string>();
        AllPlayers = names.Select(n => IOUtil.DeserializeFromTextResource<PlayerInfo>(PlayerInfo.Filename(n)))
            .Where(p => p != null).ToList();
        AllPlayerNames = AllPlayers.Select(p => p.PlayerName).ToList();
    }
}

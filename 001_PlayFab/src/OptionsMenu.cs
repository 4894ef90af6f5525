/*
 * Runs the options screen. It shows the current language and volumes and cycles through languages
 * with wrap-around. Slider changes apply immediately, and all three settings are saved when
 * leaving.
 */
using System;
using Lean;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    public Text Language;
    public Slider MusicSlider;
    public Slider SFXSlider;

    void Start()
    {
        Language.text = GlobalContent.Instance.CurrentLanguage.ToUpper();
        MusicSlider.value = GlobalContent.Instance.MusicVolume;
        SFXSlider.value = GlobalContent.Instance.SFXVolume;
    }

    public void OnLanguageLeft()
    {
        // The label is upper-cased, so the match ignores case.
        int curLangIndex = LeanLocalization.GetInstance().Languages.FindIndex(x => string.Compare(x, Language.text, true) == 0);
        int newLang = curLangIndex - 1;
        // Wraps from the first language to the last. A label matching no language gives -1 and
        // then -2, which also wraps to the last.
        if (newLang < 0) newLang = Lean.LeanLocalization.Instance.Languages.Count - 1;
        string newLangStr = Lean.LeanLocalization.Instance.Languages[newLang];
        Language.text = newLangStr.ToUpper();
        LeanLocalization.Instance.SetLanguage(newLangStr);
    }

    public void OnLanguageRight()
    {
        int curLangIndex = LeanLocalization.GetInstance().Languages.FindIndex(x => string.Compare(x, Language.text, true) == 0);
        int newLang = curLangIndex + 1;
        // Wraps past the end to the first language. An unmatched label gives -1 and then 0.
        if (newLang >= Lean.LeanLocalization.Instance.Languages.Count) newLang = 0;

        string newLangStr = Lean.LeanLocalization.Instance.Languages[newLang];
        Language.text = newLangStr.ToUpper();
        LeanLocalization.Instance.SetLanguage(newLangStr);
    }

    public void OnMusicChanged()
    {
        // Applied as the slider moves; OnBack stores the values again before saving.
        GlobalContent.Instance.SetMusicVolume(MusicSlider.value);
    }

    public void OnSFXChanged()
    {
        GlobalContent.Instance.SetSFXVolume(SFXSlider.value);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape)) OnBack();
    }

    public void OnBack()
    {
        GlobalContent.Instance.SetMusicVolume(MusicSlider.value);
        GlobalContent.Instance.SetSFXVolume(SFXSlider.value);
        // Stores the list's own spelling rather than the upper-cased label.
        GlobalContent.Instance.SetCurrentLanguage(LeanLocalization.Instance.Languages.Find(x => string.Compare(x, Language.text, true) == 0));
        GlobalContent.Instance.Save();
        Application.LoadLevel("1MainMenu");
    }
}

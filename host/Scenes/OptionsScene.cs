// Host scene builder: the options screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void OptionsScene()
    {
        MainCamera();
        // The four language names are set on LeanLocalization before OptionsMenu is created.
        Obj<Lean.LeanLocalization>("LeanLocalization").Languages = new List<string> { "English", "Spanish", "French", "German" };
        var om = Obj<OptionsMenu>("OptionsMenu");
        om.Language = Txt("Language", null);
        om.MusicSlider = Ui<Slider>("MusicSlider", null);
        om.SFXSlider = Ui<Slider>("SFXSlider", null);
        // The new slider value is dropped; both handlers take no argument.
        om.MusicSlider.onValueChanged.AddListener(v => om.OnMusicChanged());
        om.SFXSlider.onValueChanged.AddListener(v => om.OnSFXChanged());
        Btn("LanguageLeftButton", null, om.OnLanguageLeft);
        Btn("LanguageRightButton", null, om.OnLanguageRight);
        Btn("BackButton", null, om.OnBack);
    }
}

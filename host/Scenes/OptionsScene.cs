// Host scene builder: the options screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void OptionsScene()
    {
        MainCamera();
        var om = Obj<OptionsMenu>("OptionsMenu");
        om.Language = Txt("Language", null);
        om.MusicSlider = Ui<Slider>("MusicSlider", null);
        om.SFXSlider = Ui<Slider>("SFXSlider", null);
        om.MusicSlider.onValueChanged.AddListener(v => om.OnMusicChanged());
        om.SFXSlider.onValueChanged.AddListener(v => om.OnSFXChanged());
        Btn("LanguageLeftButton", null, om.OnLanguageLeft);
        Btn("LanguageRightButton", null, om.OnLanguageRight);
        Btn("BackButton", null, om.OnBack);
    }
}

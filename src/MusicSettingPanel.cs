/*
 * A music settings row that combines an on/off click with a volume slider. Init mirrors
 * SoundController's music flag and volume. The slider path switches music on or off by whether the
 * value is above zero and stores that value as the volume. The click path flips the enabled state.
 * Both paths start the scene's theme when music becomes enabled: main_theme in AdventureScene and
 * game_theme in Game.
 */
using UnityEngine;

public class MusicSettingPanel : ISettingPanel
{
    private const float DEFAULT_MINIMUM_VOLUME = 0.1f;

    protected override AudioClipName getButtonClickSound()
    {
        return AudioClipName.btn_click_2;
    }

    public override void Init()
    {
        optionDisabled.SetActive(!SoundController.CanPlayMusic);
        fSetSliderValue(SoundController.CanPlayMusic ? SSingleton<SoundController>.Instance.MusicVolume : 0, false);
    }

    public void OnSliderPointerDown()
    {
        SliderUpdate();
    }

    protected override void fOnClick()
    {
        SetEnable(!isEnabled);
    }

    public override void SliderUpdate()
    {
        bool enabled = sliderValue > 0;
        SoundController.SwitchMusic(enabled);
        SSingleton<SoundController>.Instance.SetMusicVolume(sliderValue);
        // isEnabled still reads the overlay before the line below updates it, so this condition
        // catches the change from off to on and starts the theme once.
        if (!isEnabled && enabled)
        {
            switch (SceneLoader.CurScene)
            {
                case Scenes.AdventureScene:
                    SoundController.PlayMusic(AudioClipName.main_theme, true, true, false);
                    break;
                case Scenes.Game:
                    SoundController.PlayMusic(AudioClipName.game_theme, false, true, false);
                    break;
            }
        }
        optionDisabled.SetActive(!enabled);
    }

    protected override void SetEnable(bool value)
    {
        // The change runs another 0.1 seconds after the 0.1 second delay that OnClick already
        // applies.
        RunDeferred(0.1f, () =>
        {
            SoundController.SwitchMusic(value);
            optionDisabled.SetActive(!value);

            if (!value)
            {
                fSetSliderValue(0, false);
            }
            else
            {
                if (SSingleton<SoundController>.Instance.MusicVolume > 0)
                    fSetSliderValue(SSingleton<SoundController>.Instance.MusicVolume, false);
                // When the stored volume is 0, the slider is still at zero here and animates up to
                // DEFAULT_MINIMUM_VOLUME, 0.1.
                if (sliderValue.Equals(0))
                    StartCoroutine(cSliderAnimation(0, SSingleton<SoundController>.Instance.MusicVolume > 0  ? SSingleton<SoundController>.Instance.MusicVolume : DEFAULT_MINIMUM_VOLUME));
                switch (SceneLoader.CurScene)
                {
                    case Scenes.AdventureScene:
                        SoundController.PlayMusic(AudioClipName.main_theme, true, true, false);
                        break;
                    case Scenes.Game:
                        SoundController.PlayMusic(AudioClipName.game_theme, false, true, false);
                        break;
                }
            }
        });

    }
}

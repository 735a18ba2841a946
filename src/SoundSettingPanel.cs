using UnityEngine;

/// <summary>
/// Volume panel where a slider value of zero means sound is switched off and any positive value
/// switches it on.
/// </summary>
public class SoundSettingPanel : ISettingPanel {
    const float DEFAULT_MINIMUM_VOLUME = 0.1f;

    AudioClipName testSound = AudioClipName.items_swapping;

    protected override AudioClipName getButtonClickSound () {
        return AudioClipName.btn_click_2;
    }

    public override void Init () {
        optionDisabled.SetActive(!SoundController.CanPlaySounds);
        // When sounds are off the slider shows zero, not the stored volume, so the two views stay
        // consistent.
        fSetSliderValue(SoundController.CanPlaySounds?SSingleton<SoundController>.Instance.SoundVolume : 0.0f, false);
    }

    protected override void fOnClick () {
        // Passes the future state, the inverse of the current one, which the overridden SetEnable
        // reads as the target.
        SetEnable(! isEnabled);
    }
    
    public void OnSliderPointerDown() {
        SliderUpdate();
        // Refreshes volume before the test sound starts, so the preview plays at the value under
        // the pointer.
        SoundController.PlaySound(this, testSound, true);
    }

    public void OnSliderPointerUp() {
        // The test sound only plays while the slider is held; releasing it always stops the
        // preview.
        fStopTestSound();
    }

    public override void SliderUpdate () {        
        // Zero is the only off value; any tiny positive slider value re-enables sound.
        bool soundEnabled = sliderValue > 0.0f;
                        
        SoundController.SwitchSounds(soundEnabled);
        SSingleton<SoundController>.Instance.SetSoundVolume(sliderValue);        
        optionDisabled.SetActive(!soundEnabled);
    }

    protected override void SetEnable (bool value) {
        // SetEnable вызывается со значением value= !isEnabled перед тем, как попасть сюда,
        // поэтому value в данном случае отображает "будущее" состояние - как оно поменяется.

        // -> жмем мышкой кнопку включения/выключения звука
        System.Action job = delegate() {

            SoundController.SwitchSounds(value);
            optionDisabled.SetActive(!value);

            if (!value) {            // выключаем звук
                // The stored volume is left untouched, so turning sound back on can restore the
                // last level.
                fSetSliderValue(0f, false);
            } else {                 // включаем звук
                
                // если звук до этого был включен, то схватим звук оттуда
                if (SSingleton<SoundController>.Instance.SoundVolume > 0.0f) {

                    fSetSliderValue(SSingleton<SoundController>.Instance.SoundVolume, false);
                }
                
                // если значение вследствие этого все еще равно 0, то сразу выбираем минимум
                if (sliderValue.Equals(0.0f)) {
                    
                    // Animates from zero up to the stored volume, or to 0.1 when none was stored.
                    StartCoroutine(cSliderAnimation(0f,
                                                    SSingleton<SoundController>.Instance.SoundVolume > 0.0f
                                                    ? SSingleton<SoundController>.Instance.SoundVolume
                                                    : DEFAULT_MINIMUM_VOLUME
                                   )
                    );
                }
            }
        };

        RunDeferred(DEFAULT_MINIMUM_VOLUME,                           job);     
    }


    void fStopTestSound() {
        SoundController.StopSound(this, testSound, false);
    }

    /// <summary>
    /// Stops a preview still playing if the panel is destroyed mid-drag.
    /// </summary>
    void OnDestroy() {
        fStopTestSound();
    }
}

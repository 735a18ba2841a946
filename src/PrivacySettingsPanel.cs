/*
 * Settings entry whose tap opens the privacy policy page through Application.OpenURL. Its init,
 * slider and on/off overrides do nothing.
 */
using UnityEngine;

public class PrivacySettingsPanel : ISettingPanel {
    const string PRIVACY_POLICY_URL = "http://games-studio.example/rollingyarn/policy.txt";

    public override void Init () {
    }

    protected override void SetEnable (bool value) {
    }

    public override void SliderUpdate () {
    }

    protected override void fOnClick () {
        Application.OpenURL(PRIVACY_POLICY_URL);
    }
}

/*
 * Settings entry whose tap starts a mail to the support address, with subject and body looked up
 * in localization under the two keys. Its other overrides are empty.
 */
using UnityEngine;

public class SupportSettingsPanel : ISettingPanel {
    const string SUPPORT_SUBJECT_KEY = "customer_care.mail_subject";
    const string SUPPORT_CONTENT_KEY = "customer_care.mail_content";

    const string SUPPORT_MAIL = "info@games-studio.example";

    public override void Init () {
    }

    protected override void SetEnable (bool value) {
    }

    public override void SliderUpdate () {
    }

    protected override void fOnClick () {
        DeviceMailer.WriteMail(SUPPORT_MAIL, Localization.Value(SUPPORT_SUBJECT_KEY), Localization.Value(SUPPORT_CONTENT_KEY));
    }
}

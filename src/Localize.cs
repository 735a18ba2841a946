using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the text of a localization key on a text component, and shows it anew whenever the
/// language changes (it registers with Localization while alive).
/// </summary>
public class Localize : MonoBehaviour
{
    [SerializeField]
    private string key;

    [SerializeField]
    private TextMeshProUGUI text;

    private Action afterLocalization;

    private bool keepAfterLocalization;

    public TextMeshProUGUI Text
    {
        get { return text; }
    }

    private void Awake()
    {
        SSingleton<Localization>.Instance.AddText(this);
    }

    /// <summary>
    /// A label given no key keeps the text its code writes into it (a tutorial's message).
    /// </summary>
    private void Start()
    {
        if (!string.IsNullOrEmpty(key))
        {
            DoLocalize();
        }
    }

    private void OnDestroy()
    {
        if (SSingleton<Localization>.Exists)
        {
            SSingleton<Localization>.Instance.RemoveText(this);
        }
    }

    /// <summary>
    /// afterLocalization runs after the text is next set, so it can add to the localized text.
    /// </summary>
    public Localize SetAfterLocalizationEvent(Action afterLocalization)
    {
        this.afterLocalization = afterLocalization;
        return this;
    }

    /// <summary>
    /// The key is what the text holds now: callers write the key into the text first.
    /// </summary>
    public void ResetLocalizationText()
    {
        ResetLocalizationText(text.text);
    }

    public void ResetLocalizationText(string newKey)
    {
        key = newKey;
        DoLocalize();
    }

    /// <summary>
    /// Sets the text of the key. The event set by SetAfterLocalizationEvent runs once; with
    /// keepAfterLocalizationEvent it stays and runs again on every later localization.
    /// </summary>
    public void DoLocalize(bool keepAfterLocalizationEvent = false)
    {
        if (keepAfterLocalizationEvent)
        {
            keepAfterLocalization = true;
        }
        text.text = Localization.Value(key);
        Action after = afterLocalization;
        if (!keepAfterLocalization)
        {
            afterLocalization = null;
        }
        if (after != null)
        {
            after();
        }
    }
}

/*
 * Applies the localization font to the ITextable component on the same GameObject. Awake caches
 * that component and at once passes it to FontsForLocalizationProvider, and UpdateText can be
 * called again later to reapply the font.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontDependentText : MonoBehaviour
{
    private ITextable _cachedText = null;
    public ITextable Text
    {
        get
        {
            if (_cachedText == null)
            {
                _cachedText = GetComponent<ITextable>();
            }

            return _cachedText;
        }
        set
        {
            _cachedText = value;
        }
    }
    void Awake()
    {
        Text = GetComponent<ITextable>();
        UpdateText();
    }

    public void UpdateText()
    {
        if (Text == null)
        {
            Debug.Log("Null tex component on font dependent " + gameObject.name);
            return;
        }
        
        FontsForLocalizationProvider.I.UpdateFont(Text);
    }
}

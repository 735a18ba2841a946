using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The fonts of each language: the texts are made with the default fonts, and a language whose
/// letters they lack has its own font in the same slot. A text's font is swapped to the current
/// language's font of its slot, found by the name of the font it has now.
/// </summary>
public class FontsForLocalizationProvider : SOSingleton<FontsForLocalizationProvider>
{
    [Serializable]
    public class LanguageFonts
    {
        public LanguageCode Language;
        public TextMeshProFont[] Fonts;
    }

    [SerializeField]
    private TextMeshProFont[] defaultFonts;

    [SerializeField]
    private LanguageFonts[] languageFonts;

    /// <summary>
    /// The current language's font in the slot of the font named fontName (a default font or any
    /// language's one); null for a font of no slot.
    /// </summary>
    public TextMeshProFont GetByCurrentFontName(string fontName)
    {
        int slot = SlotOf(fontName);
        if (slot < 0)
        {
            return null;
        }
        LanguageCode language = SSingleton<Localization>.Instance.CurrentLanguage;
        LanguageFonts fonts = Array.Find(languageFonts, a => a.Language == language);
        return fonts != null && slot < fonts.Fonts.Length ? fonts.Fonts[slot] : defaultFonts[slot];
    }

    public void UpdateFont(ITextable text)
    {
        TextMeshProFont font = text.font == null ? null : GetByCurrentFontName(text.font.name);
        if (font != null)
        {
            text.font = font;
        }
    }

    public void UpdateFont(TMP_Text text)
    {
        TextMeshProFont font = text.font == null ? null : GetByCurrentFontName(text.font.name);
        if (font != null)
        {
            text.font = font;
        }
    }

    private int SlotOf(string fontName)
    {
        int slot = Array.FindIndex(defaultFonts, a => a.name == fontName);
        for (int i = 0; i < languageFonts.Length && slot < 0; i++)
        {
            slot = Array.FindIndex(languageFonts[i].Fonts, a => a.name == fontName);
        }
        return slot;
    }
}

/*
 * Shows a loading hint next to a percentage label, and the hint stays empty until initialization
 * finishes. After a 0.1-second delay it counts the localization keys main_screen.hint_1, hint_2
 * and so on, stopping at the first missing number. It then cycles the hint every five seconds,
 * while SetPrecents refreshes the percentage from outside.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ProgressText : MonoBehaviour
{
    private const float CHANGE_TEXT_DELAY = 5f;

    private const string HINT_PREFIX = "main_screen.hint_";

    private const string DEFAULT_HINT = "Enjoy playing game!";

    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TextMeshProUGUI precentsText;

    private int textsCount;

    private int textIndex;

    private int precents;

    private bool isInited;

    private void Awake()
    {
        StartCoroutine(WaitALittle());
        text.text = string.Empty;
    }

    private IEnumerator WaitALittle()
    {
        yield return new WaitForSeconds(0.1f);
        int textNumber = 1;
        while (Localization.HasValue(HINT_PREFIX + textNumber))
        {
            textNumber++;
        }
        textsCount = textNumber - 1;
        StartCoroutine(ChangeHints());
        isInited = true;
    }

    public void SetPrecents(int percent)
    {
        precents = percent;
        SetText(textIndex, precents);
    }

    public void ShowText()
    {
        base.gameObject.SetActive(value: true);
    }

    public void HideText()
    {
        base.gameObject.SetActive(value: false);
    }

    private string GetTextByIndex(int index)
    {
        if (Localization.HasValue(HINT_PREFIX + index))
        {
            return Localization.Value(HINT_PREFIX + index, true);
        }
        // Falls back to the fixed English default when the key is missing.
        return "Enjoy playing game!";
    }

    private void SetText(int index, int precent)
    {
        if (isInited)
        {
            FontsForLocalizationProvider.I.UpdateFont(text);
            text.text = GetTextByIndex(index) + " ";
        }
        else
        {
            text.text = string.Empty;
        }
        // The percentage updates even before the hints are ready.
        precentsText.text = precent + "%";
    }

    private IEnumerator ChangeHints()
    {
        while (true)
        {
            if (textsCount != 0)
            {
                SetText(textIndex, precents);
                // With three hints, index 0 is shown first (key hint_0 or the default text),
                // followed by 2, 1, 3, 2, 1, 3; with one hint the index stays on 1.
                textIndex = (textIndex + 1) % textsCount + 1;
            }
            yield return new WaitForSeconds(CHANGE_TEXT_DELAY);
        }
    }
}

/*
 * Fills the ico and bg image fields from child objects when temp is run from the component's
 * context menu. Children named bg and ico are tried first, and the GoldBack layout is the
 * fallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public class BuyGoldAward : MonoBehaviour
{
    public Image ico;
    public Image bg;

    [ContextMenu("temp")]
    public void temp()
    {
        if (transform.Find("bg") != null)
        {
            bg = transform.Find("bg").GetComponent<Image>();
        }

        if (transform.Find("ico") != null)
        {
            ico = transform.Find("ico").GetComponent<Image>();
        }

        // The fallback tests the field, so a reference set earlier survives when no bg child
        // exists.
        if (bg == null)
        {
            if (transform.Find("GoldBack") != null)
            {
                bg = transform.Find("GoldBack").GetComponent<Image>();
            }
        }

        if (ico == null)
        {
            if (transform.Find("GoldBack/Gold") != null)
            {
                ico = transform.Find("GoldBack/Gold").GetComponent<Image>();
            }
        }
    }
}

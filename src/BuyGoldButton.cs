/*
 * Shows a gold pack's price in one of two layouts and relays taps through event_OnClick.
 * SetVkPrice uses the layout with a platform icon, while SetPrice and SetNoPrice use the plain
 * one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuyGoldButton : MonoBehaviour
{
    
    public event Action event_OnClick;
    
    [SerializeField] Localize priceWithoutIconLocalize;
    [SerializeField] Localize priceWithIconLocalize;

    [Space] [SerializeField] GameObject _withIconGo;
    [SerializeField] GameObject _withoutIconGo;

    [Space] [SerializeField] UnityEngine.UI.Image img_ico;
    
    [SerializeField] Sprite sprite_ico_fb;
    [SerializeField] Sprite sprite_ico_vk;
    
    public string ProductID;

    public void SetVkPrice(string price)
    {
        SetWithIcon(true);
        priceWithIconLocalize.ResetLocalizationText(price);
    }
    
    public void SetPrice(string price)
    {
        Debug.Log("Set price = " + price);
        priceWithoutIconLocalize.ResetLocalizationText(price);
        SetWithIcon(false);
    }

    public void SetNoPrice()
    {
        Debug.Log("SetNoPrice");
        priceWithoutIconLocalize.ResetLocalizationText("buy_gold.no_price");
        SetWithIcon(false);
    }
    

    /// <summary>
    /// Editor menu shortcut that previews the icon layout.
    /// </summary>
    [ContextMenu("SetWithIcon")]
    void SetWithIcon()
    {
        SetWithIcon(true);
    }

    /// <summary>
    /// Exactly one layout object stays active. The icon sprite is set only for the icon layout, and
    /// always to sprite_ico_fb.
    /// </summary>
    void SetWithIcon(bool with)
    {
        _withIconGo.SetActive(with);
        _withoutIconGo.SetActive(!with);

        if (with)
        {
            img_ico.sprite = sprite_ico_fb;
        }
    }

    /// <summary>
    /// Does nothing when no listener is subscribed.
    /// </summary>
    public void OnClick()
    {
        if (event_OnClick != null)
        {
            event_OnClick();
        }
    }
}

/*
 * Displays a special gold pack that adds booster rewards to the gold award. After the base
 * SetInfo, all reward slots are hidden. Each booster with a positive amount then takes the next
 * hidden slot, in the order lollipop, lollipop X, universal bomb, color bomb, butterfly. The chest
 * icon prefab and the slots both read info as GoldShopSpecialItemInfo through specialInfo.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyGoldSpecialItem : BuyGoldItem
{
    [SerializeField] Image ico_goldAward;
    [SerializeField] protected GameObject x2Ico;

    [SerializeField] AwardSlot[] slots;

    [SerializeField] Vector2 lollipopIcoSize;
    [SerializeField] Vector2 bombIcoSize;
    [SerializeField] Vector2 butterflyIcoSize;

    [Serializable]
    class AwardSlot
    {
        public GameObject slot;
        public Image icon;
        public TextMeshProUGUI amount;
    }

    public override void SetInfo(GoldShopItemInfo info)
    {
        // The base call already spawns the chest through the overridden GetIconPrefab and runs the
        // overridden TrySetX2, so the base x2 label layout is never applied here.
        base.SetInfo(info);

        // Hiding every slot first lets SetSlot find free slots by their active flag.
        slots.Do(a => a.slot.SetActive(false));
        

        if (specialInfo == null)
        {
            Debug.LogError("Initializing SpecialItem with standard item info");
            return;
        }
        
        if (specialInfo.lollipopAmount > 0)
        {
            SetSlot(specialInfo.lollipopAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.LollipopBoost), lollipopIcoSize);
        }
        
        if (specialInfo.lollipopXAmount > 0)
        {
            SetSlot(specialInfo.lollipopXAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.LollipopXBoost), lollipopIcoSize);
        }
        
        if (specialInfo.universalBombAmount > 0)
        {
            SetSlot(specialInfo.universalBombAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.UnivBombBoost), bombIcoSize);
        }
        
        if (specialInfo.colorBombAmount > 0)
        {
            SetSlot(specialInfo.colorBombAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.ColorBombBoost), bombIcoSize);
        }
        
        if (specialInfo.butterfliesAmount > 0)
        {
            SetSlot(specialInfo.butterfliesAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.ButterflyBoost), butterflyIcoSize);
        }

        ico_goldAward.sprite = GoldShopIconsContainer.I.GetGoldAwardSprite(info.icoId);
        
    }


    private GoldShopSpecialItemInfo specialInfo
    {
        get { return info as GoldShopSpecialItemInfo; }
    }

    protected override GameObject GetIconPrefab()
    {
        return GoldShopIconsContainer.I.GetChestPrefab(specialInfo.chestIcoId);
    }

    /// <summary>
    /// Takes the first inactive slot, so slots needs an entry for each booster with a positive
    /// amount. Example: lollipop 3 and color bomb 1 fill slot one with 3 and slot two with 1.
    /// </summary>
    void SetSlot(int amount, Sprite sprite, Vector2 size)
    {
        var slot = slots.FirstOrDefault(a => a.slot.activeSelf == false);
        
        slot.slot.SetActive(true);
        slot.icon.sprite = sprite;
        slot.icon.rectTransform.sizeDelta = size;
        slot.amount.text = amount.ToString();
    }

    /// <summary>
    /// The gold label keeps the plain amount from SetInfo, and only x2Ico marks the doubled state.
    /// </summary>
    protected override void TrySetX2()
    {
        x2Ico.gameObject.SetActive(BuyGoldWindow.X2Enabled);
    }
}

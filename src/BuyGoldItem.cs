/*
 * Displays one gold pack in the shop and relays its buy taps as event_OnBuyButtonClicked with the
 * pack number. SetInfo stores the pack data, shows or hides the banner, and fills the award label
 * and the button's ProductID. It then spawns the pack icon under iconRoot and applies the
 * doubled-gold layout when BuyGoldWindow.X2Enabled is set. Subclasses change the icon prefab and
 * the x2 display through the two virtual methods.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyGoldItem : MonoBehaviour
{
    public event Action<int> event_OnBuyButtonClicked;
    
    public BuyGoldButton buyButton;

    public GoldShopItemInfo info;
    
    [SerializeField] protected RectTransform iconRoot;

    public TextMeshProUGUI lbl_goldAward;
    
    public Sprite[] bannerSprites;
    
    public GameObject banner_go;
    public Image banner_img;
    public Localize banner_lbl;
    
    [SerializeField] TextMeshProUGUI oldAward;
    
    [SerializeField] Vector2 award_pos_normal;
    [SerializeField] Vector2 award_size_normal;
    [SerializeField] Vector2 award_pos_x2;
    [SerializeField] Vector2 award_size_x2;
    

    public float height;

    private GameObject go_icon;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the add and remove balanced however
    /// often the object is toggled, so one tap raises one event.
    /// </summary>
    void OnEnable()
    {
        buyButton.event_OnClick += OnBuyButtonclick;
    }
    
    void OnDisable()
    {
        buyButton.event_OnClick -= OnBuyButtonclick;
    }


    public virtual void SetInfo(GoldShopItemInfo info)
    {
        this.info = info;
        
        //banner
        if (info.bannerInd == -1)
        {
            // A bannerInd of -1 hides the banner. Any other value indexes bannerSprites, so it
            // must lie within that array.
            this.banner_go.gameObject.SetActive(false);
        }
        else
        {
            this.banner_go.gameObject.SetActive(true);
            this.banner_img.sprite = bannerSprites[info.bannerInd];
            // A null or empty bannerKey keeps the banner image but hides its label.
            if (String.IsNullOrEmpty(info.bannerKey))
            {
                banner_lbl.gameObject.SetActive(false);
            }
            else
            {
                banner_lbl.gameObject.SetActive(true);
                banner_lbl.ResetLocalizationText(info.bannerKey);
            }
           
        }
        
        lbl_goldAward.text = info.amount.ToString();
        buyButton.ProductID = info.productId;


        CreateIcon();

        TrySetX2();
    }

    protected void CreateIcon()
    {
        var prefab = GetIconPrefab();
        // GetIconPrefab is virtual, so a subclass decides what is spawned. The copy is reparented
        // and then reset to unit scale and zero local position so it sits at iconRoot's origin.
        go_icon = UnityEngine.Object.Instantiate(prefab);
        go_icon.transform.SetParent(iconRoot);
        
        go_icon.transform.localScale = Vector3.one;
        go_icon.transform.localPosition = Vector3.zero;
    }

    protected virtual GameObject GetIconPrefab()
    {
        return GoldShopIconsContainer.I.GetGoldAwardPrefab(info.icoId);
    }

    void OnBuyButtonclick()
    {
        if (event_OnBuyButtonClicked != null)
        {
            // Reads packNum from the stored info, so SetInfo must run before a tap is relayed.
            event_OnBuyButtonClicked(info.packNum);
        }
    }

    protected virtual void TrySetX2()
    {
        
        // Example: with X2Enabled and amount 500, oldAward shows 500 and lbl_goldAward shows 1000
        // at the x2 position and size. Otherwise oldAward is hidden and the label shows 500 at the
        // normal layout.
        if (BuyGoldWindow.X2Enabled)
        {
            oldAward.gameObject.SetActive(true);
            oldAward.text = info.amount.ToString();
            
            lbl_goldAward.text = (info.amount * 2).ToString();
            
            lbl_goldAward.rectTransform.anchoredPosition = award_pos_x2;
            lbl_goldAward.rectTransform.sizeDelta = award_size_x2;
        }
        else
        {
            oldAward.gameObject.SetActive(false);
            oldAward.text = info.amount.ToString();
            
            lbl_goldAward.text = info.amount.ToString();
            
            lbl_goldAward.rectTransform.anchoredPosition = award_pos_normal;
            lbl_goldAward.rectTransform.sizeDelta = award_size_normal;
        }
    }
}

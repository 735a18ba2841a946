/*
 * Bonus popup that fills two price labels through the gold price setter's callbacks, product 1 as
 * the old price and product 5 as the new one. Its button plays a click and hands pack 5 to
 * MakeOrder.
 */
using System;
using TMPro;
using UnityEngine;

public class MTSBonusEventWindow : BonusEventsWindow
{
  private const int MTS_BONUS_GOLD_PACK = 5;
  private const int MTS_BONUS_GOLD_PACK_REPLACED = 1;
  [SerializeField]
  private GameObject closeButton;
  [SerializeField]
  private Localize buyGoldButton;
  [SerializeField]
  private TextMeshProUGUI oldPrice;
  [SerializeField]
  private TextMeshProUGUI newPrice;

  public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
  {
    IGoldPriceSetter goldPriceSetter = PlatformSpecificFactory.GetGoldPriceSetter();
    goldPriceSetter.SetPrice(IPayments.GetProductId(1), output => this.oldPrice.text = output);
    goldPriceSetter.SetPrice(IPayments.GetProductId(5), output => this.newPrice.text = output);
  }

  public void OnEventButtonClick()
  {
    SoundController.PlaySound(AudioClipName.btn_click_2);
    this.MakeOrder(5, false, null);
  }
}

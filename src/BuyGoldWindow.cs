/*
 * Gold shop window. TryOpen opens it only when the platform price setter has a unique price for
 * every product from GetActualItems. Otherwise it shows the in-app purchase init window with those
 * product ids and a callback that opens the shop. Each initialisation destroys old rows, rebuilds
 * them in layout order and lets the price setter fill their buy buttons. A buy click copies the
 * static X2Enabled flag, read from SaveManager at initialisation, to PaymentsMaker and places the
 * order through MakeOrder. Closing saves the current UTC time as the x2 start date when x2 is not
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuyGoldWindow : BaseWindow
{
	[SerializeField]
	private GameObject prefab_item;

	[SerializeField]
	private GameObject prefab_specialItem;

	[SerializeField]
	private RectTransform itemsRoot;

	[SerializeField]
	private ScrollerHelper scroll;

	public static bool X2Enabled;

	private List<BuyGoldItem> items = new List<BuyGoldItem>();

	public static void TryOpen(PopupType callingWindow = PopupType.None, float delayForCloseWindow = BUTTON_ACTION_DELAY)
	{
		if (CanOpen())
		{
			// With a calling window the shop opens in that sequence; otherwise it opens as a
			// standalone window.
			if (callingWindow != PopupType.None)
			{
				SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.BuyGoldWindow, callingWindow, null, BUTTON_ACTION_DELAY);
			}
			else
			{
				SSingleton<WindowController>.I.OpenWindow(PopupType.BuyGoldWindow, null, BUTTON_ACTION_DELAY);
			}
		}
		else
		{
			InAppPurchasesInitWindow.Show(false, true, 
				delegate { SSingleton<WindowController>.I.OpenWindow(PopupType.BuyGoldWindow, null, BUTTON_ACTION_DELAY); }, null,
				GetActualItems().Select(a => a.productId).ToList(),
				callingWindow, delayForCloseWindow);
		}
	}

	public static bool CanOpen()
	{
		List<GoldShopItemInfo> actualItems = GetActualItems();
		IGoldPriceSetter priceSetter = PlatformSpecificFactory.GetGoldPriceSetter();
		// All returns true for an empty list, so a shop with no products counts as openable.
		return actualItems.All((GoldShopItemInfo a) => priceSetter.UniquePriceExists(a.productId));
	}

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		X2Enabled = SaveManager.GoldShopX2IsActive();
		// Cleared here; OnBuyGoldClick sets it again from X2Enabled.
		SSingleton<PaymentsMaker>.I.X2EnabledOnCurrentPurchase = false;
		SoundController.PlaySound(AudioClipName.msg_wnd_open);
		GoldPanel.Show();
		if (!PlatformSpecificFactory.IsPaymentSystemAvailable())
		{
			Debug.LogError("PaymentsMaker unavailable while opening buy gold window");
		}
		// Rows from a previous opening are destroyed before rebuilding.
		if (items != null && items.Count > 0)
		{
			foreach (BuyGoldItem item in items)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		items = new List<BuyGoldItem>();
		InitItems();
		scroll.ForceSet1OneShot = true;
	}

	public override void WarmUp()
	{
		base.WarmUp();
	}

	public static List<GoldShopItemInfo> GetActualItems()
	{
		GoldShopContainer info = GoldShopInfo.GetInfo();
		// Union drops duplicates shared by the regular and special item lists.
		List<GoldShopItemInfo> list = info.items.Union(info.specialItems).ToList();
		string goldShopLayout = SaveManager.GetGoldShopLayout();
		if (!string.IsNullOrEmpty(goldShopLayout))
		{
			// Each item's ind becomes its position in the saved comma list, or -1 when absent; the
			// layout "p2,p1" gives p2 0 and p1 1. With no saved layout, ind is left as it was.
			List<string> ids = goldShopLayout.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			foreach (GoldShopItemInfo item in list)
			{
				item.ind = ids.IndexOf(item.productId);
			}
		}
		list = list.SortBy((GoldShopItemInfo a, GoldShopItemInfo b) => a.ind < b.ind).ToList();
		return list;
	}

	private void InitItems()
	{
		GoldShopContainer info = GoldShopInfo.GetInfo();
		// The root height covers every regular and special item plus 10. Four 100-high items and
		// one 150-high special give 560, so the first row sits at 560/2 - 10 = 270 and each later
		// row moves down by the previous row's height.
		itemsRoot.sizeDelta = new Vector2(itemsRoot.sizeDelta.x, info.items.Length * prefab_item.GetComponent<BuyGoldItem>().height + info.specialItems.Length * prefab_specialItem.GetComponent<BuyGoldItem>().height + 10f);
		float num = itemsRoot.sizeDelta.y / 2f - 10f;
		List<GoldShopItemInfo> actualItems = GetActualItems();
		foreach (GoldShopItemInfo item in actualItems)
		{
			// Items not in the saved layout get no row.
			if (item.ind == -1)
			{
				continue;
			}
			BuyGoldItem buyGoldItem = null;
			if (item is GoldShopSpecialItemInfo)
			{
				buyGoldItem = CreateSpecialItem();
			}
			else
			{
				buyGoldItem = CreateItem();
			}
			buyGoldItem.SetInfo(item);
			(buyGoldItem.transform as RectTransform).anchoredPosition = new Vector3(0f, num, 0f);
			num -= buyGoldItem.height;
			items.Add(buyGoldItem);
		}
		PlatformSpecificFactory.GetGoldPriceSetter().SetPrices(items.Select((BuyGoldItem a) => a.buyButton).ToArray());
	}

	private BuyGoldItem CreateItem()
	{
		return CreateItem(prefab_item);
	}

	private BuyGoldSpecialItem CreateSpecialItem()
	{
		return CreateItem(prefab_specialItem) as BuyGoldSpecialItem;
	}

	private BuyGoldItem CreateItem(GameObject prefab)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
		gameObject.transform.SetParent(itemsRoot);
		gameObject.transform.localScale = Vector3.one;
		BuyGoldItem component = gameObject.GetComponent<BuyGoldItem>();
		// The row's buy event is wired to this window; the rows are destroyed on the next
		// initialisation.
		component.event_OnBuyButtonClicked += OnBuyGoldClick;
		return component;
	}

	public override void Purge()
	{
		SoundController.PlaySound(AudioClipName.msg_wnd_close);
		GoldPanel.Hide();
		// The EventSystem is switched back on when the shop is purged.
		EventSystemController.EventSystem.enabled = true;
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		// Escape closes like the exit button, but without the click sound.
		OnExitClick(false);
	}

	public void OnBuyGoldClick(int num)
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);
		SSingleton<PaymentsMaker>.I.X2EnabledOnCurrentPurchase = X2Enabled;
		MakeOrder(num);
	}

	public void OnExitClick()
	{
		OnExitClick(true);
	}

	public void OnExitClick(bool withSound)
	{
		if (!SaveManager.GoldShopX2IsActive())
		{
			SaveManager.SaveGoldShopX2StartDate(DateTime.UtcNow);
		}
		if (withSound)
		{
			SoundController.PlaySound(AudioClipName.btn_click);
		}
		GoldPanel.Hide();
		SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, GoldPanel.CloseTimeForWindows);
	}
}

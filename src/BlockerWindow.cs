/*
 * Shows the level blocker selected in BlockerController and lets the player clear it by paying
 * gold or by waiting out its timer. Initialisation marks the blocker's world InProgress when it
 * has no state yet. It also starts the countdown, shows the price, hint, recent users' avatars and
 * the gold panel. Both the paid path and timer expiry go through Unblock, which stores how the
 * blocker was cleared, unlocks the blocker and its map level and resets keys; the window then
 * closes. The friends button either asks for a social network login or opens the ask-friends
 * window.
 */
using System;
using TMPro;
using UnityEngine;

public class BlockerWindow : BaseWindow
{
	[SerializeField]
	private TextMeshProUGUI PriceLabel;

	[SerializeField]
	private TimerUI TimeBar;

	[SerializeField]
	private AvatarLoader[] AvatarsLoaders;

	private BlockerItem blocker;

	[SerializeField]
	private Localize _hintLocalizer;

	[SerializeField]
	private DependentLoginButton _dependentLoginButton;

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		GoldPanel.Show();
		blocker = NSSingleton<BlockerController>.Instance.SelectedBlocker;
		int lockLevel = blocker.LockedLevel;
		int world = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(lockLevel);
		if (NSSingleton<BlockerController>.Instance.BlockerStates[world] == BlockerState.None)
		{
			NSSingleton<BlockerController>.Instance.SetBlockerState(world, BlockerState.InProgress);
		}

		TimeBar.SetTickSound(AudioClipName.blocker_timer);
		// The total is the level's blocker time times 60, so 30 becomes 1800, and
		// GoneTime.TotalSeconds is passed as the second value. On expiry the blocker unlocks and
		// the field is cleared.
		TimeBar.SetTimer(NSSingleton<BlockerController>.Instance.GetBlockerTimeByLevel(blocker.LockedLevel) * 60,
			NSSingleton<BlockerController>.Instance.GoneTime.TotalSeconds, "blocker_screen.text_", delegate
			{
				UnlockByTime();
				blocker = null;
			});
		PriceLabel.text = NSSingleton<BlockerController>.Instance.GetBlockerPriceByLevel(lockLevel).ToString();
		string[] lastUsers = NSSingleton<BlockerController>.Instance.LastUsers;
		// Loaders past the end of LastUsers get no user. With five loaders and two names, loaders
		// 0 and 1 load users and 2 to 4 are emptied.
		for (int i = 0; i < AvatarsLoaders.Length; i++)
		{
			if (i > lastUsers.Length - 1)
			{
				AvatarsLoaders[i].SetNoUser();
			}
			else
			{
				AvatarsLoaders[i].LoadUser(lastUsers[i]);
			}
		}

		_hintLocalizer.ResetLocalizationText(AuthProvider.IsLoggedInOrSaved ? "blocker_screen.hint" : "blocker_screen.hint_login");
		_dependentLoginButton.SetState("blocker_screen.button_ask", "blocker_screen.button_login");
	}

	public override void Purge()
	{
		GoldPanel.Hide();
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		if (SSingleton<WindowController>.Instance != null)
		{
			SSingleton<WindowController>.Instance.CloseWindowInSequence();
		}
	}

	public void OnExitClicked()
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		GoldPanel.Hide();
		SSingleton<WindowController>.Instance.CloseWindow(null, GoldPanel.CloseTimeForWindows);
	}

	public void OnBuy()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);
		SetInputActive(false);
		int price = NSSingleton<BlockerController>.Instance.GetBlockerPriceByLevel(blocker.LockedLevel);
		GoldPanel.Hide();
		if (!PlayerProfile.EnoughGold(price))
		{
			BuyGoldWindow.TryOpen(ShowedAs, GoldPanel.CloseTimeForWindows);
			return;
		}
		// The first delegate delays the given continuation by the gold panel close time.
		// BuyBlockerUnlock fills two callback slots, so it runs for either of those outcomes, and
		// the last slot does nothing.
		InternetConnection.DoWithInternet(delegate(Action callback)
		{
			DeferredRun.Run(GoldPanel.CloseTimeForWindows, callback);
		}, null, BuyBlockerUnlock, BuyBlockerUnlock, delegate
		{
		}, ShowedAs);
	}

	private void BuyBlockerUnlock()
	{
		// Gold is deducted before the purchase is saved and reported with the before and after
		// amounts; then the blocker is cleared and the window closed.
		int price = NSSingleton<BlockerController>.Instance.GetBlockerPriceByLevel(blocker.LockedLevel);
		int amountBefore;
		int amountAfter;
		PlayerProfile.DecreaseGold(price, out amountBefore, out amountAfter);
		RequestController.PostPurchaseSave(PurchaseType.Blocker, price);
		RequestController.ReportGoldSpent(BoosterType.OpenBlocker, amountBefore, amountAfter);
		Unblock(BlockerState.UnblockedByGold);
		SSingleton<WindowController>.Instance.CloseWindow();
	}

	private void UnlockByTime()
	{
		Unblock(BlockerState.UnblockedOverTime);
		SSingleton<WindowController>.I.CloseWindow();
	}

	private void Unblock(BlockerState byState)
	{
		Debug.Log("Blockerwindow -> unlock " + byState);
		// The state is stored under the world index of the locked level, the same index
		// InitializeView checked.
		NSSingleton<BlockerController>.Instance.SetBlockerState(AdventureSceneConfig.Instance.GetWorldIndexOfLevel(blocker.LockedLevel), byState);
		blocker.SetLock(value: false);
		SingleScript<MapManager>.Instance.UnlockLevel(blocker.LockedLevel);
		NSSingleton<BlockerController>.Instance.ResetKeys();
	}

	public void OnFriends()
	{
		// Facebook users who are not logged in get the connection window instead, and the gold
		// panel stays shown.
		if (SingleScript<AuthProvider>.Instance.IsFB && !SSingleton<FacebookController>.I.IsFbLoggedIn)
		{
			SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.SocialNetworkConnectionWindow, ShowedAs, null, BUTTON_ACTION_DELAY);
			return;
		}

		GoldPanel.Hide();
		// BlockerWindow, not ShowedAs, is passed here as the calling window.
		SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.AskFriendsWindow, PopupType.BlockerWindow, new KeysAskers(), GoldPanel.CloseTimeForWindows);
	}
}

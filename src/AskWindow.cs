/*
 * Shows a scrolling list of friends with check toggles so the player can ask the checked friends
 * for lives or keys, through an IAsker passed as the window parameter. InitializeView sets the
 * texts from the asker type, which also chooses the list of friend ids to push down the list. It
 * then fills the list, checks every item and syncs the select-all toggle and the ask button. The
 * items are built once by a coroutine, a few per frame, and are then only hidden and shown again
 * on later openings until WarmUp or a logout destroys them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Custom;

public class AskWindow : BaseWindow
{
  [SerializeField]
  private Scrollbar _scrollbar;
  [SerializeField]
  private RectTransform contentBoard;
  [SerializeField]
  private FriendItem defaulItem;
  [SerializeField]
  private Localize windowTitle;
  [SerializeField]
  private Localize textLabel;
  [SerializeField]
  private Localize askButtonLabel;
  [SerializeField]
  private Localize inviteButtonLabel;
  [SerializeField]
  private CustomToggle selectAllToggle;
  [SerializeField]
  private Localize selectAllToggleLabel;
  [SerializeField]
  private GameObject _liveIcon;
  [SerializeField]
  private GameObject _keysIcon;
  [SerializeField]
  private ActiveButtonSettings _activeButtonAsk;
  /// <summary>
  /// Items stays null until the fill coroutine assigns it; that null is what IsGenerated and
  /// ResetList test.
  /// </summary>
  private AskWindow.AskListItem _inGameList = new AskWindow.AskListItem() { Items = null };
  /// <summary>
  /// Ids of friends already sent lives or keys, assigned in Localize and replaced by a new empty
  /// list in Purge rather than cleared.
  /// </summary>
  private List<string> _excludedFriendsIds = new List<string>();
  /// <summary>
  /// With 60 friends, only the first 50 of the sorted order get items.
  /// </summary>
  private const int SHOW_ITEMS_LIMIT = 50;
  /// <summary>
  /// Static, so it is shared by every instance; AskProcessed clears it and CanAskLive reads it.
  /// </summary>
  private static bool _askProcessing;
  private IAsker _mAsker;
  /// <summary>
  /// Realtime of the last call ActionAvailable accepted; null before the first, so the first call
  /// always passes.
  /// </summary>
  private float? _lastActionTime;
  private static FriendItem _currentAskedItem;
  /// <summary>
  /// Kept so a new fill can stop a build that is still running.
  /// </summary>
  private IEnumerator _fillFriendsCoroutine;

  /// <summary>
  /// Hides the template that every item is cloned from, and on logout drops the built items so the
  /// next fill rebuilds them.
  /// </summary>
  private void Awake()
  {
    if (this.defaulItem != null)
      this.defaulItem.gameObject.SetActive(false);
    SSingleton<FacebookController>.Instance.OnLogOutEvent += new Action(this.ResetLists);
  }

  /// <summary>
  /// Order matters: Localize sets the exclusion list that FillFriends sorts by, and _mAsker is
  /// cleared first so it stays null when the parameter is not an IAsker.
  /// </summary>
  public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
  {
    this._mAsker = null;
    this.Localize(param);
    this.FillFriends(SingleScript<ProxyOrganism>.I.GetFriendInGameList());
    // StartCoroutine runs the fill up to its first yield, so Items is already assigned when these
    // UI updates read it.
    this.SetUiStateByAnySelected();
    this.ResetStartState();
  }

  /// <summary>
  /// Destroys any built items, waits until the profile is ready, then builds the list and marks the
  /// window prewarmed only once every item reports Loaded.
  /// </summary>
  public override void WarmUp()
  {
    this.ResetLists();
    DeferredRun.Run(() => PlayerProfile.IsReady, () =>
    {
      this.FillFriends(SingleScript<ProxyOrganism>.Instance.GetFriendInGameList());
      DeferredRun.Run(() => this._inGameList.FriendsLoaded, () => this.isPreWarmed = true);
    });
  }

  private void Localize(object param)
  {
    // Labels and the exclusion list change only when shown as the ask-friends popup with an IAsker
    // parameter.
    if (this.ShowedAs != PopupType.AskFriendsWindow)
      return;
    this._mAsker = param as IAsker;
    if (this._mAsker == null)
      return;
    switch (this._mAsker.Type)
    {
      case AskerType.Lives:
        if (this.windowTitle != null)
          this.windowTitle.ResetLocalizationText("ask_lives.title");
        if (this.textLabel != null)
          this.textLabel.ResetLocalizationText("ask_lives.text_ask_for_life_friends");
        if (this.askButtonLabel != null)
          this.askButtonLabel.ResetLocalizationText("ask_lives.button_ask_life");
        if (this.inviteButtonLabel != null)
          this.inviteButtonLabel.ResetLocalizationText("ask_lives.button_invite_friends");
        if (this.selectAllToggleLabel != null)
          this.selectAllToggleLabel.ResetLocalizationText("ask_lives.checkbox_text");
        if (this._liveIcon != null)
          this._liveIcon.SetActive(true);
        // Friends in this list are passed to their items as excluded and placed below the in-game
        // friends not in it.
        this._excludedFriendsIds = SingleScript<ProxyOrganism>.Instance.LivesSentFriends;
        break;
      case AskerType.Keys:
        if (this.windowTitle != null)
          this.windowTitle.ResetLocalizationText("ask_keys.title");
        if (this.textLabel != null)
          this.textLabel.ResetLocalizationText("ask_keys.text_ask_for_keys_friends");
        if (this.askButtonLabel != null)
          this.askButtonLabel.ResetLocalizationText("ask_keys.button_ask_keys");
        if (this.inviteButtonLabel != null)
          this.inviteButtonLabel.ResetLocalizationText("ask_keys.button_invite_friends");
        if (this.selectAllToggleLabel != null)
          this.selectAllToggleLabel.ResetLocalizationText("ask_keys.checkbox_text");
        if (this._keysIcon != null)
          this._keysIcon.SetActive(true);
        this._excludedFriendsIds = SingleScript<ProxyOrganism>.Instance.BlockerSentFriends;
        break;
    }
  }

  /// <summary>
  /// Items are hidden, not destroyed, so the next opening shows them again without rebuilding.
  /// </summary>
  public override void Purge()
  {
    AskWindow._currentAskedItem = null;
    this.StopAllCoroutines();
    this.DisableCurrentAskItems();
    this._excludedFriendsIds = new List<string>();
  }

  public void Exit()
  {
    SoundController.PlaySound(AudioClipName.btn_click);
    SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY);
  }

  public override void OnPhysicsEscapeButtonClicked()
  {
    if (!(SSingleton<WindowController>.Instance != null))
      return;
    SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, 0.0f);
  }

  /// <summary>
  /// Builds the display order from three groups, each shuffled: in-game friends not excluded,
  /// in-game friends excluded, then friends not in game. For A (in game), B (in game, excluded) and
  /// C (not in game), the order is always A, B, C, and it is random only within each group.
  /// </summary>
  private void FillFriends(List<FBUser> friends)
  {
    List<FBUser> users = new List<FBUser>();
    List<FBUser> fbUserList = friends.Where<FBUser>(a => a.isInGame && !this._excludedFriendsIds.Contains(a.Id)).ToList<FBUser>();
    fbUserList.Shuffle<FBUser>();
    users.AddRange(fbUserList);
    fbUserList = friends.Where<FBUser>(a => a.isInGame && this._excludedFriendsIds.Contains(a.Id)).ToList<FBUser>();
    fbUserList.Shuffle<FBUser>();
    users.AddRange(fbUserList);
    fbUserList = friends.Where<FBUser>(a => !a.isInGame).ToList<FBUser>();
    fbUserList.Shuffle<FBUser>();
    users.AddRange(fbUserList);
    // Stops an unfinished build so two coroutines never add to the same item list.
    if (this._fillFriendsCoroutine != null)
      this.StopCoroutine(this._fillFriendsCoroutine);
    this._fillFriendsCoroutine = this.FillFriendsCoroutine(users);
    this.StartCoroutine(this._fillFriendsCoroutine);
  }

  private IEnumerator FillFriendsCoroutine(List<FBUser> friends)
  {
    // Once items exist they are only re-enabled, and the friends passed in are ignored.
    if (this._inGameList.IsGenerated)
    {
      this.EnableCurrentAskItems();
    }
    else
    {
      bool listIsNotEmpty = friends.Count > 0;
      this.SetSelectAllToggleState(listIsNotEmpty, listIsNotEmpty, false);
      // The count is already limited by the condition: 120 friends give a range of 50, and 30
      // friends use the whole list.
      List<FBUser> showedFriends = friends.Count > SHOW_ITEMS_LIMIT ? friends.GetRange(0, UnityEngine.Mathf.Clamp(SHOW_ITEMS_LIMIT, 0, friends.Count)) : friends;
      int len = showedFriends.Count;
      this._inGameList.Items = new List<FriendItem>(len);
      int j = 0;
      for (int i = 0; i < len; ++i)
      {
        FriendItem newAskItem = this.InstantiateFriendItem();
        newAskItem.gameObject.name = i.ToString() + "_" + showedFriends[i].Id + "_" + showedFriends[i].isInGame.ToString() + "_" + this._excludedFriendsIds.Contains(showedFriends[i].Id).ToString();
        newAskItem.transform.SetAsLastSibling();
        this._inGameList.Items.Add(newAskItem);
        // An item starts checked if select-all is on at that moment; for a non-empty list it was
        // switched on just above.
        bool isSelected = this.selectAllToggle != null && this.selectAllToggle.isOn;
        newAskItem.SetFriend(showedFriends[i], this._excludedFriendsIds.Contains(showedFriends[i].Id), isSelected);
        if (SingleScript<AuthProvider>.Instance.IsVK)
          newAskItem.InitVKItem(showedFriends[i].isInGame);
        ++j;
        // Yields after every third item, so 50 items take 16 yields to build.
        if (j == 3)
        {
          j = 0;
          yield return new WaitForEndOfFrame();
        }
      }
      this._fillFriendsCoroutine = null;
    }
  }

  private FriendItem InstantiateFriendItem()
  {
    // Clones the hidden template under contentBoard; the scale is reset because SetParent keeps
    // the world scale by default.
    FriendItem newInstance = UnityEngine.Object.Instantiate<FriendItem>(this.defaulItem);
    newInstance.transform.SetParent(this.contentBoard);
    newInstance.transform.localScale = UnityEngine.Vector3.one;
    newInstance.gameObject.SetActive(true);
    newInstance.AskWindowComponent = this;
    return newInstance;
  }

  private void DisableCurrentAskItems()
  {
    if (this._inGameList == null || !this._inGameList.IsGenerated)
      return;
    foreach (FriendItem friendItem in this._inGameList.Items)
      friendItem.gameObject.SetActive(false);
  }

  private void EnableCurrentAskItems()
  {
    if (!this._inGameList.IsGenerated)
      return;
    foreach (FriendItem friendItem in this._inGameList.Items)
      friendItem.gameObject.SetActive(true);
  }

  private void ResetLists()
  {
    this.isPreWarmed = false;
    this._inGameList.ResetList();
  }

  /// <summary>
  /// Every item is checked again on each opening, then the toggles and button are synced, and the
  /// scrollbar is set to 1 on the next frame.
  /// </summary>
  private void ResetStartState()
  {
    this.ResetAllListItemsToSelectedState();
    this.SetUiStateByAnySelected();
    DeferredRun.RunNextFrame_s(() => this._scrollbar.value = 1f);
  }

  private void SetUiStateByAnySelected()
  {
    this.ResetAllSelectedToggle();
    this.SetButtonStateByAnySelected();
  }

  private void ResetAllSelectedToggle()
  {
    bool isEnabled = this._inGameList.IsGenerated && this._inGameList.Items.Count > 0;
    // Select-all is enabled only when items exist, and is on only when every item is checked.
    this.SetSelectAllToggleState(isEnabled && this._inGameList.Items.TrueForAll(item => item.Toggle.isOn), isEnabled, false);
  }

  private void SetSelectAllToggleState(bool state, bool isEnabled, bool sendCallback)
  {
    if (!(this.selectAllToggle != null))
      return;
    this.selectAllToggle.Set(state, sendCallback);
    this.selectAllToggle.enabled = isEnabled;
  }

  private void ResetAllListItemsToSelectedState()
  {
    this.ResetAllItemsToSelectedState(this._inGameList);
  }

  private void ResetAllItemsToSelectedState(AskWindow.AskListItem list)
  {
    if (!list.IsGenerated)
      return;
    for (int index = 0; index < list.Items.Count; ++index)
    {
      FriendItem friendItem = list.Items[index];
      friendItem.SetToggleState(true);
    }
  }

  private void SetButtonStateByAnySelected()
  {
    if (!(this._activeButtonAsk != null))
      return;
    // The ask button is active and unlocked only if at least one item exists and at least one item
    // is checked.
    bool flag1 = this._inGameList.Items.Count > 0;
    bool flag2 = this._inGameList.Items.Any<FriendItem>(t => t.Toggle.isOn);
    bool flag3 = flag1 && flag2;
    this._activeButtonAsk.SetButtonState(flag3);
    this._activeButtonAsk.ButtonStateIsLocked = !flag3;
  }

  [UICallback]
  public void AskLives()
  {
    // Input goes off first, then the ids of the checked items are collected from a copy of the
    // item list.
    this.SetInputActive(false);
    SoundController.PlaySound(AudioClipName.btn_click_2);
    AskWindow.AskListItem _list = new AskWindow.AskListItem()
    {
      Items = new List<FriendItem>(this._inGameList.Items)
    };
    List<string> checkedFriends = new List<string>();
    if (_list.Items != null)
    {
      for (int index = 0; index < _list.Items.Count; ++index)
      {
        FriendItem friendItem = _list.Items[index];
        if (_list.Items[index].Toggle.isOn)
          checkedFriends.Add(friendItem.Id);
      }
    }
    else
      Debug.LogError("list.Items is null while asking lives");
    // AskFriends with the collected ids is passed for two of the callbacks, after a runner that
    // delays by BUTTON_ACTION_DELAY.
    InternetConnection.DoWithInternet(callback => DeferredRun.Run(BUTTON_ACTION_DELAY, callback), null, () => this.AskFriends(checkedFriends), () => this.AskFriends(checkedFriends), null, this.ShowedAs, true);
  }

  private void AskFriends(List<string> checkedFriends)
  {
    // With no checked friends nothing is asked and the window stays open.
    if (checkedFriends.Count <= 0)
      return;
    Debug.Log("Ask " + checkedFriends.Count);
    this._mAsker.Ask(true, checkedFriends);
    SSingleton<WindowController>.Instance.CloseWindow();
  }

  private void AskLive()
  {
    // Asks only the friend held in the static _currentAskedItem.
    this._mAsker.Ask(true, new List<string>()
    {
      AskWindow._currentAskedItem.Id
    });
  }

  public void InviteFriends(List<string> checkedFriends)
  {
    // With a level-start or game-result window in the sequence, the plain close is used; otherwise
    // the close that passes 2 is used.
    if (SSingleton<WindowController>.I.SequenceContains(PopupType.StartLevelWindow) || SSingleton<WindowController>.I.SequenceContains(PopupType.GameResultWindow))
      SSingleton<WindowController>.I.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY);
    else
      SSingleton<WindowController>.I.CloseWindowInSequence(2, null, BUTTON_ACTION_DELAY, null);
    if (checkedFriends == null)
    {
      Debug.Log("InviteFriends: checkedFriends == null");
    }
    else
    {
      // The invite action runs only for a non-null list and a Facebook login, and the ids
      // themselves are not used.
      if (!SSingleton<FacebookController>.I.IsFbLoggedIn)
        return;
      PlatformSpecificFactory.InviteButtonAction();
    }
  }

  public void InviteFriend(string id)
  {
    // Only under VK auth; the single id is wrapped in a list.
    if (!SingleScript<AuthProvider>.Instance.IsVK)
      return;
    this.InviteFriends(new List<string>() { id });
  }

  private bool CanAskLive()
  {
    if (this.ActionAvailable())
      return !AskWindow._askProcessing;
    return false;
  }

  private bool ActionAvailable()
  {
    // Rejects calls within BUTTON_ACTION_DELAY of the last accepted one, and rejected calls do not
    // move the time. If the delay were 0.3 with the last call at 10.0, a call at 10.2 fails and
    // one at 10.4 passes and becomes the new last time.
    if (this._lastActionTime.HasValue && this._lastActionTime.Value + BUTTON_ACTION_DELAY > Time.realtimeSinceStartup)
      return false;
    this._lastActionTime = new float?(Time.realtimeSinceStartup);
    return true;
  }

  public void SelectAll()
  {
    SoundController.PlaySound(AudioClipName.btn_click);
    // Copies select-all's current state onto every item without sending the item toggles'
    // callbacks.
    foreach (FriendItem friendItem in this._inGameList.Items)
      friendItem.Toggle.Set(this.selectAllToggle.isOn, false);
    this.SetButtonStateByAnySelected();
  }

  public void SelectOne(CustomToggle toggle)
  {
    SoundController.PlaySound(AudioClipName.btn_click);
    // Unchecking an item while select-all is on turns select-all off; otherwise select-all is on
    // exactly when every item is checked.
    if (!toggle.isOn && this.selectAllToggle.isOn)
      this.selectAllToggle.Set(false, false);
    else
      this.selectAllToggle.Set(this._inGameList.Items.All<FriendItem>(itm => itm.Toggle.isOn), false);
    this.SetButtonStateByAnySelected();
  }

  public static void AskProcessed()
  {
    AskWindow._askProcessing = false;
  }

  [UICallback]
  public void OnInviteFriendsClicked()
  {
    this.RunDeferred(BUTTON_ACTION_DELAY, () => PlatformSpecificFactory.InviteButtonAction());
  }

  /// <summary>
  /// Wraps the built item list; a null list means nothing is built yet.
  /// </summary>
  private class AskListItem
  {
    private List<FriendItem> _items;

    public List<FriendItem> Items
    {
      get
      {
        return this._items;
      }
      set
      {
        this._items = value;
      }
    }

    /// <summary>
    /// Destroys each item's GameObject and nulls the list so the next fill builds it again.
    /// </summary>
    public void ResetList()
    {
      if (this._items == null)
        return;
      for (int index = 0; index < this._items.Count; ++index)
        UnityEngine.Object.Destroy(this._items[index].gameObject);
      this._items = null;
    }

    public bool FriendsLoaded
    {
      get
      {
        // True for an empty built list, since All holds on no items; false before building.
        if (this._items != null)
          return this._items.All<FriendItem>(i => i.Loaded);
        return false;
      }
    }

    public bool IsGenerated
    {
      get
      {
        return this._items != null;
      }
    }
  }
}

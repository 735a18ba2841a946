/*
 * Keeps a priority-ordered list of BonusEvent entries and decides which promotional popup, if any,
 * to show next. The constructor fills the list with fixed events and subscribes to the window
 * controller. Whenever the last window of a sequence closes in the adventure or holiday scene, the
 * next pending event is tried, and the show-done event fires once nothing starts. UpdateSalesInfo
 * rebuilds the single "Sale" entry from sale data and saved state before each automatic attempt.
 * Entries sharing an EventType are handled as a group: the first qualifying entry picks the type,
 * then the whole available group is tried and marked notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BonusEventsActivator : NSSingleton<BonusEventsActivator>
{
  private const string RUSSIAN_MTS_OPERATOR_STRING = "25001";
  private const string LIFE_OPERATOR_STRING = "25704";
  private const string VELCOM_OPERATOR_STRING = "25701";
  /// <summary>
  /// Records who started the last run: false on the automatic path, true through
  /// RunBonusEventNotification(string).
  /// </summary>
  public bool EventOpenedByPlayer;
  /// <summary>
  /// Makes OnEventsShowStart fire once per run of popups; EventsShowEnded resets it.
  /// </summary>
  private bool eventsShowStarted;
  /// <summary>
  /// Completion callback from TryToRunBonusEventsNotifications, held until a later call finds
  /// nothing left to show, then invoked and cleared.
  /// </summary>
  private Action onActiveEventsDone;
  private bool activatorEnabled;
  /// <summary>
  /// True between BonusEventActivation and its end condition; blocks automatic notifications
  /// meanwhile.
  /// </summary>
  private bool activationInProgress;
  /// <summary>
  /// List order is priority: GetNextBonusEventForNotification takes the first matching entry, and
  /// Sale entries appended later rank last.
  /// </summary>
  private List<BonusEvent> bonusEvents;

  /// <summary>
  /// Initialised with empty delegates so raising them without subscribers does not throw.
  /// </summary>
  public static event Action<object> OnEventsShowStart = delegate {};
  public static event Action<object> OnEventsShowDone = delegate {};

  public bool ActivatorEnabled
  {
    get
    {
      return this.activatorEnabled;
    }
  }

  public BonusEventsActivator()
  {
    // Entries are added in priority order, so list position decides which qualifying event is
    // picked first.
    List<BonusEvent> list = new List<BonusEvent>();
    BonusEvent bonusEvent1 = new BonusEvent();
    bonusEvent1.NotificationLevel = 2;
    bonusEvent1.EventType = "MTSGoldBonusPack";
    bonusEvent1.WindowType = PopupType.MTSBonusEventWindow;
    bonusEvent1.Notification = () =>
    {
      SingleScript<SceneGuiAdv>.Instance.OpenPopup(PopupType.MTSBonusEventWindow);
    };
    bonusEvent1.EnableCondition = () => false;
    bonusEvent1.Duration = new BonusEventDuration("01/01/2016", "01/12/2016");
    list.Add(bonusEvent1);
    BonusEvent bonusEvent2 = new BonusEvent();
    bonusEvent2.NotificationLevel = 2;
    bonusEvent2.EventType = "ValentinesBonusEvent";
    bonusEvent2.WindowType = PopupType.ValentinesBonusEventWindow;
    bonusEvent2.Notification = () =>
    {
      SSingleton<WindowController>.Instance.OpenWindow(PopupType.ValentinesBonusEventWindow, null, 0.1f);
    };
    bonusEvent2.EnableCondition = () => !SaveManager.GetHolidayIsCompleted(SSingleton<HolidayController>.I.GetHolidayType());
    bonusEvent2.Duration = new BonusEventDuration(SSingleton<HolidayController>.Instance.GetHolidayStartDate(), SSingleton<HolidayController>.Instance.GetHolidayEndDate());
    list.Add(bonusEvent2);
    BonusEvent bonusEvent3 = new BonusEvent();
    // A second entry with the same EventType; the available entries of a type are tried as one
    // group, stopping at the first whose TryNotificate succeeds, and all of them are marked
    // notified afterwards.
    bonusEvent3.NotificationLevel = 7;
    bonusEvent3.EventType = "ValentinesBonusEvent";
    bonusEvent3.WindowType = PopupType.ValentinesBonusEventWindow;
    bonusEvent3.Notification = () =>
    {
      SSingleton<WindowController>.Instance.OpenWindow(PopupType.ValentinesBonusEventWindow, null, 0.1f);
    };
    bonusEvent3.EnableCondition = () => !SaveManager.GetHolidayIsCompleted(SSingleton<HolidayController>.I.GetHolidayType());
    bonusEvent3.Duration = new BonusEventDuration(SSingleton<HolidayController>.Instance.GetHolidayStartDate(), SSingleton<HolidayController>.Instance.GetHolidayEndDate());
    list.Add(bonusEvent3);
    BonusEvent bonusEvent4 = new BonusEvent();
    bonusEvent4.NotificationLevel = 8;
    bonusEvent4.EventType = "StarterPackEvent";
    bonusEvent4.WindowType = PopupType.StarterPackWindow;
    bonusEvent4.Notification = () =>
    {
      SSingleton<WindowController>.Instance.OpenWindow(PopupType.StarterPackWindow, null, 0.1f);
    };
    // Enabled only while the pack is unbought, the payments maker needs no initialization and a
    // unique price exists for both the fake old and the real starter pack product.
    bonusEvent4.EnableCondition = () => !SaveManager.GetStarterPackIsBought() && !PlatformSpecificFactory.GetGoldPriceSetter().NeedToInitPaymentsMaker() && PlatformSpecificFactory.GetGoldPriceSetter().UniquePriceExists(IPayments.GetProductId(NSSingleton<SpecialPurchasePacksManager>.I.GetPackNum(SpecialPurchasePack.FakeOldStarterPack))) && PlatformSpecificFactory.GetGoldPriceSetter().UniquePriceExists(IPayments.GetProductId(NSSingleton<SpecialPurchasePacksManager>.I.GetPackNum(SpecialPurchasePack.StarterPack)));
    // Runs from the first launch for StarterPack.EVENT_DURATION.
    bonusEvent4.Duration = new BonusEventDuration(SaveManager.GetFirstLaunchDate(), SaveManager.GetFirstLaunchDate() + StarterPack.EVENT_DURATION);
    bonusEvent4.ContinuousNotification = true;
    bonusEvent4.TryToOpenWindowOnlyAfterBonusWindowsOrAtSceneLoad = true;
    // Reopens automatically only if the window was never shown or at least 4 hours have passed
    // since: shown at 10:00, it is blocked at 13:59 and allowed from 14:00.
    bonusEvent4.OpenBonusEventWindowAdditionalCondition = () => !StarterPackWindow.Shown || (DateTime.Now - SaveManager.GetStarterPackShownDate()).TotalHours >= 4.0;
    list.Add(bonusEvent4);
    BonusEvent bonusEvent5 = new BonusEvent();
    bonusEvent5.NotificationLevel = 5;
    bonusEvent5.EventType = "FortuneWheel";
    bonusEvent5.WindowType = PopupType.FortuneWheelWindow;
    bonusEvent5.Notification = () =>
    {
      SSingleton<WindowController>.Instance.OpenWindow(PopupType.FortuneWheelWindow, null, 0.1f);
    };
    // Open-ended duration; enabled while the daily bonus has not been activated today, and the
    // content window is preloaded alongside.
    bonusEvent5.EnableCondition = () => !NSSingleton<DailyBonusManager>.Instance.ActivatedToday;
    bonusEvent5.Duration = new BonusEventDuration(DateTime.MinValue, DateTime.MaxValue);
    bonusEvent5.AdditionalWindows = new PopupType[1]
    {
            PopupType.FortuneWheelContentWindow
    };
    bonusEvent5.ContinuousNotification = true;
    bonusEvent5.TryToOpenWindowOnlyAfterBonusWindowsOrAtSceneLoad = true;
    list.Add(bonusEvent5);
    BonusEvent bonusEvent6 = new BonusEvent();
    bonusEvent6.NotificationLevel = -1;
    bonusEvent6.EventType = "Sale";
    bonusEvent6.WindowType = PopupType.SaleWindow;
    bonusEvent6.Notification = () =>
    {
      SSingleton<WindowController>.Instance.OpenWindow(PopupType.SaleWindow, null, 0.1f);
    };
    // Placeholder Sale entry; UpdateSalesInfo removes every Sale entry, this one included, on its
    // first call.
    bonusEvent6.EnableCondition = () => false;
    bonusEvent6.Duration = new BonusEventDuration(DateTime.MinValue, DateTime.MaxValue);
    list.Add(bonusEvent6);
    this.bonusEvents = list;
    // Cached; recomputed only at the end of UpdateSalesInfo.
    this.activatorEnabled = this.IsActivatorEnabled();
    WindowController.LastWindowInSequenceClose_Event += aWindow =>
    {
      // Outside the adventure and holiday scenes nothing happens. There, the next event is tried
      // with the closed window passed as lastWindow so it is not reopened at once, and if nothing
      // starts, the show is ended.
      if (SceneLoader.CurScene != Scenes.AdventureScene && SceneLoader.CurScene != Scenes.HolidayScene || this.TryToRunBonusEventsNotifications(null, aWindow))
        return;
      this.EventsShowEnded();
    };
  }

  /// <summary>
  /// Rebuilds the Sale entry by removing any existing one, picking the first sale that still
  /// qualifies and appending a new entry for it, then refreshing the bonus widget and
  /// activatorEnabled.
  /// </summary>
  public void UpdateSalesInfo()
  {
    SalesContainer info = SalesInfo.GetInfo();
    // Removal happens before the early returns, so with no saved sales or no sale data no Sale
    // entry remains.
    this.bonusEvents.RemoveAll(a => a.EventType == "Sale");
    // Saved ids form a comma-separated list; only sales whose id appears there can be chosen.
    string sales = SaveManager.GetSales();
    List<string> saveSales = null;
    if (!string.IsNullOrEmpty(sales))
      saveSales = sales.Split(new char[1]{ ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
    else
      return;
    if (info == null || info.items == null)
      return;
    // First match wins, so the order of info.items sets precedence among sales.
    SaleInfo saleInfo = info.items.FirstOrDefault<SaleInfo>(a =>
    {
      DateTime dateTime;
      SaveManager.GetSaleGotDate(a.saleId, out dateTime);
      if (a.MinDateIsSet && a.MinDate > DateTime.UtcNow)
        return false;
      if (a.MaxDateIsSet && a.MaxDate < DateTime.UtcNow)
        return false;
      if (!PlatformSpecificFactory.GetGoldPriceSetter().UniquePriceExists(a.productId) || PlatformSpecificFactory.GetGoldPriceSetter().NeedToInitPaymentsMaker())
        return false;
      // The sale must be listed, still inside its duration (counted in seconds from its saved
      // got-date), unbought and have an icon. With duration 86400 and a got-date 12 hours ago,
      // 43200 < 86400 passes.
      if (!saveSales.Contains(a.saleId) || !((DateTime.UtcNow - dateTime).TotalSeconds < a.duration) || SaveManager.GetSaleBought(a.saleId) || a.icon == null)
        return false;
      // After a starter pack purchase, the sale waits timeAfterStarterPackBought seconds, measured
      // in local time from the starter pack shown date.
      if (SaveManager.GetStarterPackIsBought())
        return (DateTime.Now - SaveManager.GetStarterPackShownDate()).TotalSeconds > a.timeAfterStarterPackBought;
      // Otherwise the starter pack event period must be over, and more than
      // timeAfterStarterPackPassed seconds must have passed since it ended.
      TimeSpan timeAfterStarterPack = DateTime.UtcNow - (SaveManager.GetFirstLaunchDate() + StarterPack.EVENT_DURATION);
      return timeAfterStarterPack.TotalSeconds > 0.0 && timeAfterStarterPack.TotalSeconds > a.timeAfterStarterPackPassed;
    });
    if (saleInfo != null)
    {
      DateTime testedDate;
      // The first time a sale is chosen its got-date is stored as now, which starts its countdown.
      if (!SaveManager.GetSaleGotDate(saleInfo.saleId, out testedDate))
      {
        testedDate = DateTime.UtcNow;
        SaveManager.SaveSaleGotDate(saleInfo.saleId, testedDate);
      }
      string saleId = saleInfo.saleId;
      DateTime from = testedDate;
      // The entry lasts duration seconds from the got-date, clamped to MaxDate: got at 10:00 with
      // duration 7200 it ends at 12:00, or at 11:00 if MaxDate is 11:00.
      DateTime to = testedDate + new TimeSpan(0, 0, saleInfo.duration);
      if (saleInfo.MaxDateIsSet && to > saleInfo.MaxDate)
        to = saleInfo.MaxDate;
      BonusEvent bonusEvent1 = new BonusEvent();
      bonusEvent1.NotificationLevel = 8;
      bonusEvent1.EventType = "Sale";
      bonusEvent1.WindowType = PopupType.SaleWindow;
      bonusEvent1.ContinuousNotification = true;
      bonusEvent1.TryToOpenWindowOnlyAfterBonusWindowsOrAtSceneLoad = true;
      bonusEvent1.Notification = () =>
      {
        SSingleton<WindowController>.Instance.OpenWindow(PopupType.SaleWindow, saleInfo, 0.1f);
      };
      bonusEvent1.EnableCondition = () => !SaveManager.GetSaleBought(saleInfo.saleId);
      bonusEvent1.Duration = new BonusEventDuration(from, to);
      // Same 4-hour reopen rule as the starter pack, but measured in UTC from this sale's own
      // shown date.
      bonusEvent1.OpenBonusEventWindowAdditionalCondition = () => !saleInfo.shown || (DateTime.UtcNow - SaveManager.GetSaleShownDate(saleInfo.saleId)).TotalHours >= 4.0;
      BonusEvent bonusEvent2 = bonusEvent1;
      this.bonusEvents.Add(bonusEvent2);
      // The widget is updated only when the adventure GUI exists; the entry is added either way.
      if (SingleScript<SceneGuiAdv>.Exists)
      {
        BonusEventWidget widget = SingleScript<SceneGuiAdv>.I.BonusWidgets.GetWidget(bonusEvent2.EventType);
        widget.SetText(saleInfo.widgetKey);
        widget.SetIcon(saleInfo.icon);
        SingleScript<SceneGuiAdv>.I.BonusWidgets.RecalculateActiveWidgets(PopupType.None);
      }
    }
    this.activatorEnabled = this.IsActivatorEnabled();
  }

  /// <summary>
  /// Preloads windows of enabled events, looking at one entry per EventType.
  /// </summary>
  public void PreloadWindows()
  {
    foreach (BonusEvent bonusEvent in LinqExtensions.DistinctBy<BonusEvent, string>(this.bonusEvents, i => i.EventType).ToList<BonusEvent>())
    {
      if (bonusEvent.Enabled)
        this.PreloadWindow(bonusEvent);
    }
  }

  /// <summary>
  /// Automatic entry point that refreshes sales first. If the activator is disabled, an activation
  /// is in progress or a window has focus, it calls finish at once and returns false. Otherwise it
  /// starts the next event group and returns true, or calls the pending completion callback when
  /// nothing is left.
  /// </summary>
  public bool TryToRunBonusEventsNotifications(Action finish = null, PopupType lastWindow = PopupType.None)
  {
    this.UpdateSalesInfo();
    if (!this.activatorEnabled || this.activationInProgress || SSingleton<WindowController>.I.FocusWindow != null)
    {
      if (finish != null)
        finish();
      return false;
    }
    // A null finish keeps any earlier pending callback, so a run started with a callback ends it
    // when the window-close handler later finds nothing more.
    if (finish != null)
      this.onActiveEventsDone = finish;
    List<BonusEvent> bonusEvents = this.GetNextBonusEventForNotification(lastWindow);
    if (bonusEvents.Count > 0)
    {
      this.EventsShowStarted();
      this.RunBonusEventsNotification(bonusEvents, false);
      return true;
    }
    if (this.onActiveEventsDone != null)
    {
      this.onActiveEventsDone();
      this.onActiveEventsDone = null;
    }
    return false;
  }

  /// <summary>
  /// Player-triggered: picks the first entry of the type without checking availability, then marks
  /// the available entries of that type as notified.
  /// </summary>
  public void RunBonusEventNotification(string bonusEventId)
  {
    List<BonusEvent> bonusEventsByEventType = this.GetBonusEventsByEventType(bonusEventId);
    if (bonusEventsByEventType.Count <= 0)
      return;
    this.RunBonusEventNotification(bonusEventsByEventType[0], true);
  }

  /// <summary>
  /// Blocks automatic notifications until endActivationConditions holds; the flag is cleared by the
  /// callback given to DeferredRun.Run.
  /// </summary>
  public void BonusEventActivation(Func<bool> endActivationConditions)
  {
    this.activationInProgress = true;
    DeferredRun.Run(endActivationConditions, () =>
    {
      this.activationInProgress = false;
    });
  }

  public BonusEventDuration GetDurationByEventType(string eventType)
  {
    List<BonusEvent> bonusEventsByEventType = this.GetBonusEventsByEventType(eventType);
    if (bonusEventsByEventType.Count > 0)
      return bonusEventsByEventType[0].Duration;
    // Null when no entry has this EventType.
    return null;
  }

  public bool HasAnotherBonusEventForNotification()
  {
    return this.GetNextBonusEventForNotification(PopupType.None).Count > 0;
  }

  public bool IsBonusEventEnabled(string eventType)
  {
    return this.GetBonusEventsByEventType(eventType).Any<BonusEvent>(i => i.Enabled);
  }

  /// <summary>
  /// True if any entry, taking one per EventType, is enabled.
  /// </summary>
  private bool IsActivatorEnabled()
  {
    foreach (BonusEvent bonusEvent in LinqExtensions.DistinctBy<BonusEvent, string>(this.bonusEvents, i => i.EventType).ToList<BonusEvent>())
    {
      if (bonusEvent.Enabled)
        return true;
    }
    return false;
  }

  private void PreloadWindow(BonusEvent bonusEvent)
  {
    if (!bonusEvent.Enabled)
      return;
    SSingleton<WindowController>.Instance.PreloadWindow(bonusEvent.WindowType);
    if (bonusEvent.AdditionalWindows == null)
      return;
    for (int index = 0; index < bonusEvent.AdditionalWindows.Length; ++index)
      SSingleton<WindowController>.Instance.PreloadWindow(bonusEvent.AdditionalWindows[index]);
  }

  private void RunBonusEventsNotification(List<BonusEvent> bonusEvents, bool byPlayer)
  {
    if (bonusEvents == null)
      return;
    // Any stops at the first entry whose TryNotificate returns true, so later entries of the group
    // are not tried; every entry is then marked notified so the group is not offered again.
    bonusEvents.Any<BonusEvent>(i => i.TryNotificate(byPlayer));
    bonusEvents.ForEach(i => i.SetAlreadyNotificated());
    this.EventOpenedByPlayer = byPlayer;
  }

  private void RunBonusEventNotification(BonusEvent bonusEvent, bool byPlayer)
  {
    if (bonusEvent == null)
      return;
    this.EventOpenedByPlayer = byPlayer;
    bonusEvent.TryNotificate(byPlayer);
    this.GetAvailableBonusEventsByEventType(bonusEvent.EventType).ForEach(i => i.SetAlreadyNotificated());
  }

  private List<BonusEvent> GetNextBonusEventForNotification(PopupType lastWindow = PopupType.None)
  {
    // Picks the first entry that is not yet notified, is available, needs to show and whose window
    // is not the one just closed. Gated entries also need either no last window or one that
    // belongs to a bonus event: after SaleWindow closes a gated starter pack can follow, but after
    // an unrelated popup it is skipped.
    BonusEvent bonusEvent = this.bonusEvents.FirstOrDefault<BonusEvent>(i => !i.AlreadyNotificated && i.IsAvailable && (i.NeedToShow() && (!i.TryToOpenWindowOnlyAfterBonusWindowsOrAtSceneLoad || lastWindow == PopupType.None || this.bonusEvents.Any<BonusEvent>(a => a.WindowType == lastWindow))) && lastWindow != i.WindowType);
    if (bonusEvent == null)
      return new List<BonusEvent>();
    // Returns the whole available group of that type, not just the matched entry.
    return this.GetAvailableBonusEventsByEventType(bonusEvent.EventType);
  }

  private List<BonusEvent> GetAvailableBonusEventsByEventType(string eventType)
  {
    return this.bonusEvents.Where<BonusEvent>(i =>
    {
      if (i.EventType == eventType)
        return i.IsAvailable;
      return false;
    }).ToList<BonusEvent>();
  }

  private List<BonusEvent> GetBonusEventsByEventType(string eventType)
  {
    return this.bonusEvents.Where<BonusEvent>(i =>
    {
      return i.EventType == eventType;
    }).ToList<BonusEvent>();
  }

  private void EventsShowStarted()
  {
    // Raises the start event only for the first event of a run.
    if (this.eventsShowStarted)
      return;
    this.eventsShowStarted = true;
    BonusEventsActivator.OnEventsShowStart(this);
  }

  private void EventsShowEnded()
  {
    this.eventsShowStarted = false;
    BonusEventsActivator.OnEventsShowDone(this);
  }
}

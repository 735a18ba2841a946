/// <summary>
/// Window kinds. StartLevelWindow is 0 and GameResultWindow 1: LeaderBoardWidget treats a parent
/// shown as 0 as the start screen, and BuyBoostersWindow returns to (PopupType)1 in the game
/// scene and to (PopupType)0 on the map.
/// </summary>
public enum PopupType
{
    StartLevelWindow,
    GameResultWindow,
    ApplicationExitWindow,
    AskFriendsWindow,
    BlockerWindow,
    Booster,
    BoosterWindow,
    Boosters,
    BuyBoostersWindow,
    BuyGoldWindow,
    FindGoalsWindow,
    FortuneWheelContentWindow,
    FortuneWheelWindow,
    GameExitWindow,
    GetLivesWindow,
    GoldPackSuggesterWindow,
    GuestWindow,
    InAppPurchasesInitWindow,
    InternetConnectionWindow,
    InviteFriendsWindow,
    MTSBonusEventWindow,
    MessengerWindow,
    MiniMapWindow,
    OutOfMovesWindow,
    PurchaseHandlerWindow,
    QuestsWindow,
    RateAppWindow,
    SaleWindow,
    SettingsWindow,
    SocialNetworkConnectionWindow,
    StarterPackWindow,
    UpdateClientWindow,
    ValentinesBonusEventWindow,
    None
}

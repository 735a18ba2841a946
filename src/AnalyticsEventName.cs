/// <summary>
/// Analytics event names, sent as written.
/// </summary>
public enum AnalyticsEventName
{
    blocker_opened,
    button_pressed,
    facebook_login,
    game_loaded,
    game_loading,
    gift_box_gained,
    gold_spent,
    item_purchased,
    level_finished,
    level_rated,
    level_started,
    payment_error,
    quest_done,
    test_event,
    user_landed
}

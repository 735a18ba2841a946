// Stand-in for the Facebook SDK for Unity's AppEventName: the names of the standard app events.
namespace Facebook.Unity
{
    /// <summary>
    /// Holds fewer names than the SDK's class, which also has AchievedLevel and ActivatedApp.
    /// </summary>
    public static class AppEventName
    {
        public const string AddedPaymentInfo = "fb_mobile_add_payment_info";
        public const string AddedToCart = "fb_mobile_add_to_cart";
        public const string AddedToWishlist = "fb_mobile_add_to_wishlist";
        public const string CompletedRegistration = "fb_mobile_complete_registration";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
        public const string Purchased = "fb_mobile_purchase";
        public const string Rated = "fb_mobile_rate";
        public const string Searched = "fb_mobile_search";
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
        public const string ViewedContent = "fb_mobile_content_view";
    }
}

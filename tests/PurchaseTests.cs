/*
 * Exercises each path that asks the store for gold: a direct MakeOrder, the starter pack window,
 * the shop's prices, the map's gold shop through the connection window, an offline retry, and the
 * gold pack suggested after a lost level. The store fails every purchase unless a test sets
 * UM_InAppPurchaseManager's success flag. Each test reads the balances first, runs engine time
 * longer than the store's wait, then compares log lines, windows and balances.
 * StartUntilPaymentsReady waits for the profile, then for PaymentsMaker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PurchaseTests : GameTest
    {
        /// <summary>
        /// These are the booster types the unpaid-purchase test snapshots; a pack crediting any of
        /// them would change the result of Boosters().
        /// </summary>
        private static readonly BoosterType[] PackBoosters =
        {
            BoosterType.LollipopBoost, BoosterType.LollipopXBoost, BoosterType.UnivBombBoost,
            BoosterType.ColorBombBoost, BoosterType.ButterflyBoost
        };

        /// <summary>
        /// Returns a snapshot keyed by booster type; Assert.Equal compares two such dictionaries
        /// entry by entry.
        /// </summary>
        private Dictionary<BoosterType, int> Boosters()
        {
            return PackBoosters.ToDictionary(t => t, t => PlayerProfile.GetBoostersAmount(t));
        }

        /// <summary>
        /// Both waits allow up to 30 seconds each and run in this order after Start.
        /// </summary>
        private void StartUntilPaymentsReady()
        {
            Game.Start();
            // The entrypoint initialises PaymentsMaker, then makes the profile ready.
            Assert.True(Engine.RunUntil(() => PlayerProfile.IsReady, 30f));
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
        }

        [Fact]
        public void APurchaseTheStoreLeavesUnpaidGrantsNothing()
        {
            StartUntilPaymentsReady();
            int gold = PlayerProfile.Gold;
            float goldBought = PlayerProfile.GoldBoughtAmount;
            bool unlimited = PlayerProfile.UnlimitedEnergy;
            var boosters = Boosters();
            // Records every pack id that the success event reports.
            var paidPacks = new List<int>();
            Action<int> onPaid = pack => paidPacks.Add(pack);
            // The event is reached through the type, so it is static; the finally block removes
            // the handler so it does not outlive this test.
            IPayments.OnPurchaseSuccess_Event += onPaid;
            try
            {
                // Pack 1 is the one the log names gold_pack_1.
                SSingleton<PaymentsMaker>.I.MakeOrder(1);
                // MobileBilling waits up to 20 s for the store before it buys.
                Engine.Run(25f);
            }
            finally
            {
                IPayments.OnPurchaseSuccess_Event -= onPaid;
            }

            // The store logs a failure, the game logs payment_error, and the success event never
            // fires. Gold, bought gold, unlimited lives and all five boosters keep their earlier
            // values.
            Assert.Contains("Product gold_pack_1 purchase Failed", Log.ToString());
            Assert.Contains("payment_error", Log.ToString());
            Assert.Empty(paidPacks);
            Assert.Equal(gold, PlayerProfile.Gold);
            Assert.Equal(goldBought, PlayerProfile.GoldBoughtAmount);
            Assert.Equal(unlimited, PlayerProfile.UnlimitedEnergy);
            Assert.Equal(boosters, Boosters());
        }

        [Fact]
        public void APaidStarterPackBoughtInItsWindowCreditsItsGoldAndIsNotOfferedAgain()
        {
            StartUntilPaymentsReady();
            int gold = PlayerProfile.Gold;
            // With this flag set, the store reports this test's purchase as a success.
            UM_InAppPurchaseManager.StandInPurchasesSucceed = true;
            WindowController.I.OpenWindow(PopupType.StarterPackWindow);
            Engine.Run(2f);

            Game.Command("call StarterPackWindow.OnBuyClick");
            Engine.Run(25f);

            Assert.Contains("Product gold_pack_6 purchase Success", Log.ToString());
            // The starter pack buy is logged as gold_pack_6 and adds exactly 55 gold to the
            // balance read before it; the pack is then saved as bought.
            Assert.Equal(gold + 55, PlayerProfile.Gold);
            Assert.True(SaveManager.GetStarterPackIsBought());
        }

        [Fact]
        public void TheShopHasPricesOnlyOnceTheStoreIsConnected()
        {
            // Read before the game starts: the price setter still needs PaymentsMaker and knows no
            // price for pack 1.
            IGoldPriceSetter prices = PlatformSpecificFactory.GetGoldPriceSetter();
            Assert.True(prices.NeedToInitPaymentsMaker());
            Assert.False(prices.UniquePriceExists(IPayments.GetProductId(1)));

            StartUntilPaymentsReady();
            string shown = null;

            // The text is asserted straight after this call, so the callback has already run by
            // the time SetPrice returns.
            prices.SetPrice(IPayments.GetProductId(1), text => shown = text);

            Assert.False(prices.NeedToInitPaymentsMaker());
            Assert.True(prices.UniquePriceExists(IPayments.GetProductId(1)));
            // The shown text is product 1's ActualPrice with " USD" appended; an id the store does
            // not sell has no price.
            Assert.Equal(UM_InAppPurchaseManager.Instance.InAppProducts[1].ActualPrice + " USD", shown);
            Assert.False(prices.UniquePriceExists("gold_pack_unknown"));
        }

        // The map's gold button: the shop lists the packs the store sells with their prices; a buy goes through the
        // connection window to the store, which leaves it unpaid: the failed-purchase window, no gold.
        [Fact]
        public void TheMapsGoldShopListsThePacksAndABuyTheStoreLeavesUnpaidEndsInTheFailedPurchaseWindow()
        {
            OpenMap(12);
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
            int gold = PlayerProfile.Gold;

            Game.Command("call SceneGuiAdv.OnAddGoldClick");
            Game.Command("wait 2");
            Assert.Equal(PopupType.BuyGoldWindow, WindowController.CurrentWindowType);
            Game.Command("show");
            // Pack 2 in the shop offers 1400 gold for 19.99 USD.
            Assert.Contains("text lbl_goldAward: 1400", Game.Out.ToString());
            Assert.Contains("text text: 19.99 USD", Game.Out.ToString());

            Game.Command("call BuyGoldWindow.OnBuyGoldClick 2");
            // The connection window is current right after the click, before any engine time has
            // run.
            Assert.Equal(PopupType.InternetConnectionWindow, WindowController.CurrentWindowType);
            Engine.Run(30f);

            // After 30 seconds the store has failed the order. The failed-purchase window is shown
            // with its title and gold is unchanged; its exit leaves no window open.
            Assert.Equal(PopupType.PurchaseHandlerWindow, WindowController.CurrentWindowType);
            Game.Command("show");
            Assert.Contains("text hatText: Purchase failed", Game.Out.ToString());
            Assert.Contains("payment_error", Log.ToString());
            Assert.Equal(gold, PlayerProfile.Gold);
            Game.Command("call PurchaseHandlerWindow.onExitClicked");
            Game.Command("wait 2");
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
        }

        // Offline the connection window stays with its retry; a retry once the backend is back places the order.
        [Fact]
        public void OfflineTheBuyWaitsInTheConnectionWindowUntilARetryReachesTheBackend()
        {
            OpenMap(12);
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
            Game.Command("call SceneGuiAdv.OnAddGoldClick");
            Game.Command("wait 2");
            // The host is saved and put back in finally, so a failing assert cannot leave later
            // tests without a backend.
            string host = GameServer.Server.Host;
            // A name under the reserved .invalid domain never resolves, so the buy's request
            // cannot reach the backend.
            GameServer.Server.Host = "nowhere.invalid";
            try
            {
                Game.Command("call BuyGoldWindow.OnBuyGoldClick 1");
                Engine.Run(10f);
                // After ten seconds offline, the connection window is still the current one.
                Assert.Equal(PopupType.InternetConnectionWindow, WindowController.CurrentWindowType);
            }
            finally
            {
                GameServer.Server.Host = host;
            }

            // The retry runs after the host is restored, so the order now reaches the store, which
            // fails pack 1.
            Game.Command("call InternetConnectionWindow.OnRetryClick");
            Engine.Run(30f);

            Assert.Equal(PopupType.PurchaseHandlerWindow, WindowController.CurrentWindowType);
            Assert.Contains("Product gold_pack_1 purchase Failed", Log.ToString());
        }

        // Past level 28, a lost level retried with no lives left: the map suggests one of the two gold packs with
        // lives; its buy ends unpaid.
        [Fact]
        public void PastLevel28ARetryWithoutLivesSuggestsAGoldPackWhoseBuyEndsUnpaid()
        {
            PlayScoreLevelFromMap(29, 30, 0, (board, move) =>
            {
                // Lowering energy by the current Energy leaves 0 lives, so the later retry has
                // none to spend. The callback also marks the daily wheel as used today.
                PlayerProfile.DecreaseEnergy(PlayerProfile.Energy);
                // The wheel already twisted today.
                SaveManager.SetDailyBonusActivationDate(DateTime.Now);
            });
            int gold = PlayerProfile.Gold;
            Game.Command("call OutOfMovesWindow.ActivateRetryGame");
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GameResultWindow, 20f));

            Game.Command("call GameResultWindow.Retry");
            // If the suggester never shows, the failure message names whichever window is current.
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GoldPackSuggesterWindow, 30f), WindowController.CurrentWindowType.ToString());
            Game.Command("show");
            // Only checks that a USD price is shown, not which of the two packs was suggested.
            Assert.Contains("USD", Game.Out.ToString());
            Game.Command("call GoldPackSuggesterWindow.OnBuyClick");
            Engine.Run(30f);

            Assert.Equal(PopupType.PurchaseHandlerWindow, WindowController.CurrentWindowType);
            Assert.Equal(gold, PlayerProfile.Gold);
            // The unpaid pack grants neither gold nor unlimited lives.
            Assert.False(PlayerProfile.UnlimitedEnergy);
        }
    }
}

/*
 * Checks the two paid offers without a paying store: the starter pack, opened from its map widget,
 * and a sale the server lists, opened from its own widget. Both buys end in BuyEndsUnpaid, which
 * waits for the store's answer, then asserts the purchase window, a logged payment_error, and
 * unchanged gold and lollipop counts. The sale test supplies its server answers through
 * WithServerData and edits the save after Start but before the play clicks, so that the map loads
 * with the starter pack already bought.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The starter pack and the server's sales: their windows open from the map, and their buy reaches the store,
    // which leaves it unpaid.
    public class OfferTests : GameTest
    {
        /// <summary>
        /// The lollipop booster count is one of the two balances an unpaid buy must leave
        /// untouched.
        /// </summary>
        private static int Lollipops()
        {
            return PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost);
        }

        /// <summary>
        /// Runs the buy command, then gives the store 30 seconds of engine time to answer; gold and
        /// lollipops are the amounts the caller read before the buy.
        /// </summary>
        private void BuyEndsUnpaid(string buy, int gold, int lollipops)
        {
            Game.Command(buy);
            Engine.Run(30f);

            Assert.Equal(PopupType.PurchaseHandlerWindow, WindowController.CurrentWindowType);
            Assert.Contains("payment_error", Log.ToString());
            Assert.Equal(gold, PlayerProfile.Gold);
            Assert.Equal(lollipops, Lollipops());
        }

        [Fact]
        public void TheStarterPacksWidgetOpensItsOfferAndItsBuyEndsUnpaid()
        {
            OpenMap(12);
            // A buy needs PaymentsMaker to be available, so the test waits up to 30 seconds for it
            // before reading the balances.
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
            int gold = PlayerProfile.Gold, lollipops = Lollipops();

            Game.Command("call SceneGuiAdv.OnBonusEventClick StarterPackEvent");
            Game.Command("wait 2");
            Assert.Equal(PopupType.StarterPackWindow, WindowController.CurrentWindowType);
            // "show" writes the open window's texts to Game.Out, which is where the price is
            // looked for.
            Game.Command("show");
            Assert.Contains("text newPrice: 2.99 USD", Game.Out.ToString());

            BuyEndsUnpaid("call StarterPackWindow.OnBuyClick", gold, lollipops);
            Assert.False(SaveManager.GetStarterPackIsBought());
        }

        // A sale the server lists (with its picture) shows its widget on the map, which opens it, for a player who got the starter pack.
        [Fact]
        public void ASaleFromTheServerShowsItsWidgetOnTheMapWhichOpensItAndItsBuyEndsUnpaid()
        {
            // Twenty best results, levels 0 to 19, each with 900 points and 2 stars, joined into
            // the body of a JSON array.
            string levels = string.Join(",", Enumerable.Range(0, 20).Select(l => "{\"Level\":" + l + ",\"Score\":900,\"Stars\":2}"));
            // Each key is a request path and each value the body answered for it: the progress
            // list, the sale id sale_12 and that sale's picture.
            WithServerData("{\"/api/UserProgress/GetBestResults\":[" + levels + "],\"/api/Settings/GetSales\":\"sale_12\",\"/Images/Sales/sale_12.png\":\"PNG\"}", () =>
            {
                Game.Start();
                // The starter pack is marked bought and shown, the daily bonus as taken today and
                // the start dialog as shown, all before the map opens.
                SaveManager.SetStarterPackIsBought();
                SaveManager.SaveStarterPackShownDate();
                SaveManager.SetDailyBonusActivationDate(DateTime.Now);
                SaveManager.SaveIsStartDialogShown(true);
                int gold = PlayerProfile.Gold, lollipops = Lollipops();
                Game.Command("call SceneGuiWelcom.OnPlayClick");
                Game.Command("call GuestWindow.OnPlayClick");

                // Waits for the map to finish loading its worlds; the extra five seconds let its
                // widgets appear before "show" lists them.
                Assert.True(Engine.RunUntil(() => MapWorldsSetter.Exists && MapWorldsSetter.I.isInited, 30f));
                Game.Command("wait 5");
                Game.Command("show");
                Assert.Contains("text Sale: Sale", Game.Out.ToString());

                // The sale's widget on the map.
                Game.Command("call SceneGuiAdv.OnBonusEventClick Sale");
                Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.SaleWindow, 5f));
                Game.Command("show");
                Assert.Contains("text price: 2.99 USD", Game.Out.ToString());
                Assert.Contains("text savePercent: 49%", Game.Out.ToString());

                BuyEndsUnpaid("call SaleWindow.OnBuyClick", gold, lollipops);
                // The sale's bought flag is read under the id the server listed, and it stays
                // unset.
                Assert.False(SaveManager.GetSaleBought("sale_12"));
            });
        }
    }
}

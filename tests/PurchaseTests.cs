using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PurchaseTests : GameTest
    {
        private static readonly BoosterType[] PackBoosters =
        {
            BoosterType.LollipopBoost, BoosterType.LollipopXBoost, BoosterType.UnivBombBoost,
            BoosterType.ColorBombBoost, BoosterType.ButterflyBoost
        };

        private Dictionary<BoosterType, int> Boosters()
        {
            return PackBoosters.ToDictionary(t => t, t => PlayerProfile.GetBoostersAmount(t));
        }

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
            var paidPacks = new List<int>();
            Action<int> onPaid = pack => paidPacks.Add(pack);
            IPayments.OnPurchaseSuccess_Event += onPaid;
            try
            {
                SSingleton<PaymentsMaker>.I.MakeOrder(1);
                // MobileBilling waits up to 20 s for the store before it buys.
                Engine.Run(25f);
            }
            finally
            {
                IPayments.OnPurchaseSuccess_Event -= onPaid;
            }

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
            UM_InAppPurchaseManager.StandInPurchasesSucceed = true;
            WindowController.I.OpenWindow(PopupType.StarterPackWindow);
            Engine.Run(2f);

            Game.Command("call StarterPackWindow.OnBuyClick");
            Engine.Run(25f);

            Assert.Contains("Product gold_pack_6 purchase Success", Log.ToString());
            Assert.Equal(gold + 55, PlayerProfile.Gold);
            Assert.True(SaveManager.GetStarterPackIsBought());
        }

        [Fact]
        public void TheShopHasPricesOnlyOnceTheStoreIsConnected()
        {
            IGoldPriceSetter prices = PlatformSpecificFactory.GetGoldPriceSetter();
            Assert.True(prices.NeedToInitPaymentsMaker());
            Assert.False(prices.UniquePriceExists(IPayments.GetProductId(1)));

            StartUntilPaymentsReady();
            string shown = null;

            prices.SetPrice(IPayments.GetProductId(1), text => shown = text);

            Assert.False(prices.NeedToInitPaymentsMaker());
            Assert.True(prices.UniquePriceExists(IPayments.GetProductId(1)));
            Assert.Equal(UM_InAppPurchaseManager.Instance.InAppProducts[1].ActualPrice + " USD", shown);
            Assert.False(prices.UniquePriceExists("gold_pack_unknown"));
        }
    }
}

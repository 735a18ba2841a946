using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Sign-in, the backend sync, friends' requests, invites and the messenger; what is posted is read back from the
    // game-server stand-in, which answers a path with what was last posted to it.
    public class SocialTests : GameTest
    {
        private static string Server(string path)
        {
            return new WWW(PlatformSpecificFactory.CreateConfig().GetBackendLink() + path).text;
        }

        private void StartUntilReady()
        {
            Game.Start();
            Assert.True(Engine.RunUntil(() => PlayerProfile.IsReady, 30f));
            Engine.Run(2f);
        }

        [Fact]
        public void TheServerHoldsTheLivesTheGameShowsAfterTheFirstStart()
        {
            StartUntilReady();

            Assert.Equal(5, PlayerProfile.Energy);
            Assert.Equal(5, (int)JsonMapper.ToObject(Server("/api/UserResource/GetUserResource"))["LiveInfo"]["Lives"]);
        }

        [Fact]
        public void AGoldOrderToBuyLaterSyncsAndReachesTheStoreWhichLeavesItUnpaid()
        {
            StartUntilReady();
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
            int gold = PlayerProfile.Gold;
            BuyGoldWindow.TryOpen();
            Engine.Run(2f);

            ((BuyGoldWindow)WindowController.I.FocusWindow).OnBuyGoldClick(1);
            Engine.Run(25f);

            Assert.DoesNotContain("Unexpected sync result", Log.ToString());
            Assert.Contains("Product gold_pack_1 purchase Failed", Log.ToString());
            Assert.Equal(gold, PlayerProfile.Gold);
        }
    }
}

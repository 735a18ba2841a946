/*
 * Drives the started game through text commands, seeds the backend with JSON keyed by API path
 * through WithServerData, and then reads back what the game posted by fetching the same path with
 * Server. Each test clicks through windows by calling their handlers, with waits in between so the
 * previous step can finish. It then asserts on the player profile, the focused window, the log and
 * the posted bodies. Messages is built by reopening FriendsAndLevels, so every message test also
 * has the three friends and five won levels.
 */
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
        /// <summary>
        /// Joins the configured backend link with the API path and returns the body text at once;
        /// an empty string, as WithNobodySelectedAskingSendsNothing asserts, means nothing was
        /// posted to that path.
        /// </summary>
        private static string Server(string path)
        {
            return new WWW(PlatformSpecificFactory.CreateConfig().GetBackendLink() + path).text;
        }

        // Three friends in the game, and the first five levels won (the map's first blocker is reached).
        private static readonly string FriendsAndLevels = "{\"/api/UserProgress/GetUserFriendPosition\":["
            + "{\"SnUserId\":\"f1\",\"FirstName\":\"Ann\",\"LastLevel\":3},{\"SnUserId\":\"f2\",\"FirstName\":\"Bob\",\"LastLevel\":2},"
            + "{\"SnUserId\":\"f3\",\"FirstName\":\"Cid\",\"LastLevel\":1}],\"/api/UserProgress/GetBestResults\":["
            + string.Join(",", Enumerable.Range(0, 5).Select(i => "{\"Level\":" + i + ",\"Score\":100,\"Stars\":1}")) + "]}";

        /// <summary>
        /// Commands run strictly in order, so each "wait N" entry gives the preceding call time to
        /// open its window or finish its request before the next call runs.
        /// </summary>
        private void Play(params string[] commands)
        {
            foreach (string command in commands)
            {
                Game.Command(command);
            }
        }

        /// <summary>
        /// Reads the RecipientIds array of the last SendMessages post and sorts it, so comparing it
        /// with f1, f2 and f3 does not depend on the order in which the game listed the friends.
        /// </summary>
        private static string[] Recipients()
        {
            JsonData sent = JsonMapper.ToObject(Server("/api/SystemMessage/SendMessages"))["RecipientIds"];
            return Enumerable.Range(0, sent.Count).Select(i => (string)sent[i]).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// The friend toggles are left as the window made them, and all three seeded friends
        /// receive the request; WithNobodySelectedAskingSendsNothing turns them off explicitly to
        /// get the opposite case.
        /// </summary>
        [Fact]
        public void AFacebookSignInOnTheWelcomeScreenLogsInToTheServerAndAsksThreeFriendsForLives()
        {
            WithServerData(FriendsAndLevels, () =>
            {
                Game.Start();
                Play("call SceneGuiWelcom.OnFacebookClick", "wait 10", "call SceneGuiAdv.OnAddEnergyClick", "wait 2",
                    "call GetLivesWindow.OnFriendsClick", "wait 2", "call AskWindow.AskLives", "wait 2");

                Assert.Equal("Local Player", ProxyOrganism.I.Me.Name);
                Assert.Equal("LiveRequest", (string)JsonMapper.ToObject(Server("/api/SystemMessage/SendMessages"))["Type"]);
                Assert.Equal(new[] { "f1", "f2", "f3" }, Recipients());
                Assert.Contains("SPFacebook.AppRequest 'A life, please!' to 3 friends", Log.ToString());
                // No step of this flow, from sign-in to the request, may log a null ticket.
                Assert.DoesNotContain("ticket is null", Log.ToString());
            });
        }

        [Fact]
        public void WithNobodySelectedAskingSendsNothing()
        {
            WithServerData(FriendsAndLevels, () =>
            {
                Game.Start();
                Play("call SceneGuiWelcom.OnFacebookClick", "wait 10", "call SceneGuiAdv.OnAddEnergyClick", "wait 2",
                    "call GetLivesWindow.OnFriendsClick", "wait 2");
                // The cast relies on the friends click having left the ask window in focus.
                var window = (AskWindow)WindowController.I.FocusWindow;
                // Every friend is deselected before asking, so nothing is posted, no app request
                // is logged, and the ask window stays open instead of closing.
                window.GetComponentsInChildren<FriendItem>().ToList().ForEach(item => item.Toggle.isOn = false);
                Play("call AskWindow.AskLives", "wait 2");

                Assert.Equal(string.Empty, Server("/api/SystemMessage/SendMessages"));
                Assert.DoesNotContain("SPFacebook.AppRequest", Log.ToString());
                Assert.Equal(PopupType.AskFriendsWindow, WindowController.CurrentWindowType);
            });
        }

        [Fact]
        public void APlayerSavedAsAFacebookUserIsSignedInAgainAtTheStartAndAsksFriendsForKeys()
        {
            // The IsFB preference is set before the start, so plain Play signs the player in with
            // no Facebook click. The blocker's friends button opens the same ask window, but here
            // the request is typed BlockerHelpRequest and asks for a key.
            PlayerPrefs.SetInt("IsFB", 1);
            WithServerData(FriendsAndLevels, () =>
            {
                Game.Start();
                Play("call SceneGuiWelcom.OnPlayClick", "wait 10", "call BlockerItem.OnClick", "wait 2", "call BlockerWindow.OnFriends", "wait 2");
                Assert.Equal(PopupType.AskFriendsWindow, WindowController.CurrentWindowType);
                Play("call AskWindow.AskLives", "wait 2");

                Assert.True(FacebookController.PlayerPrefsIsFbUser);
                Assert.Equal("BlockerHelpRequest", (string)JsonMapper.ToObject(Server("/api/SystemMessage/SendMessages"))["Type"]);
                Assert.Equal(new[] { "f1", "f2", "f3" }, Recipients());
                Assert.Contains("SPFacebook.AppRequest 'A key, please!' to 3 friends", Log.ToString());
            });
        }

        /// <summary>
        /// Fails the test if PlayerProfile.IsReady does not become true within 30 seconds, then
        /// runs two more seconds so that work following readiness can settle before the test acts.
        /// </summary>
        private void StartUntilReady()
        {
            Game.Start();
            Assert.True(Engine.RunUntil(() => PlayerProfile.IsReady, 30f));
            Engine.Run(2f);
        }

        // A lives request, approved lives and keys, and system gifts of gold and boosters, one of them expired.
        private static readonly string Messages = FriendsAndLevels.TrimEnd('}') + ",\"/api/SystemMessage/GetAllMessages\":["
            + "{\"Id\":\"m1\",\"Type\":\"LiveRequest\",\"SenderId\":\"f1\"},{\"Id\":\"m2\",\"Type\":\"ApprovedLiveRequest\",\"SenderId\":\"f2\"},"
            + "{\"Id\":\"m3\",\"Type\":\"ApprovedBlockerHelpRequest\",\"SenderId\":\"f3\"},"
            + "{\"Id\":\"m4\",\"Type\":\"SystemGift\",\"Comment\":\"{\\\"goldAmount\\\":50,\\\"colorBombAmount\\\":2}\"},"
            + "{\"Id\":\"m5\",\"Type\":\"SystemGift\",\"Comment\":\"{\\\"goldAmount\\\":1000,\\\"butterflyAmount\\\":5,\\\"maxDate_UTCSeconds\\\":1}\"}]}";

        /// <summary>
        /// Energy is 5 after the first start (see
        /// TheServerHoldsTheLivesTheGameShowsAfterTheFirstStart); it is lowered by 2 to 3, and m2's
        /// approved life brings it to 4. m3 gives the single key, and m4 gives +50 gold and +2
        /// color bombs. m5's 1000 gold and 5 butterflies are not credited.
        /// </summary>
        [Fact]
        public void AcceptingTheMessagesCreditsLivesKeysGoldAndBoostersOfUnexpiredGiftsAndPostsTheApprovals()
        {
            WithServerData(Messages, () =>
            {
                Game.Start();
                Play("call SceneGuiWelcom.OnFacebookClick", "wait 10");
                PlayerProfile.DecreaseEnergy(2);
                int gold = PlayerProfile.Gold, bombs = PlayerProfile.GetBoostersAmount(BoosterType.ColorBombBoost);
                int butterflies = PlayerProfile.GetBoostersAmount(BoosterType.ButterflyBoost);
                Play("call SceneGuiAdv.OnMsgsCklick", "wait 2");
                // Only rows bound to a mail are counted; rows with a null Mail are left out.
                Assert.Equal(6, WindowController.I.FocusWindow.GetComponentsInChildren<MsgItem>().Count(row => row.Mail != null));
                Play("call MessengerWindow.Accept", "wait 2");

                Assert.DoesNotContain("Exception", Log.ToString());
                Assert.Equal(4, PlayerProfile.Energy);
                Assert.Equal(1, NSSingleton<BlockerController>.I.Keys);
                Assert.Equal(gold + 50, PlayerProfile.Gold);
                Assert.Equal(bombs + 2, PlayerProfile.GetBoostersAmount(BoosterType.ColorBombBoost));
                Assert.Equal(butterflies, PlayerProfile.GetBoostersAmount(BoosterType.ButterflyBoost));
                // Accepting empties the mail list and posts each id to its type's endpoint: m1 is
                // approved, and m2 and m3 are processed as approvals. Both gifts, the uncredited
                // m5 included, are reported as processed.
                Assert.Empty(ProxyOrganism.I.GetMailList());
                Assert.Equal("[\"m1\"]", Server("/api/SystemMessage/ApproveLiveRequests"));
                Assert.Equal("[\"m2\"]", Server("/api/SystemMessage/ProcessApprovedLiveRequests"));
                Assert.Equal("[\"m3\"]", Server("/api/SystemMessage/ProcessApprovedBlockerHelpRequests"));
                Assert.Equal("[\"m4\",\"m5\"]", Server("/api/SystemMessage/ProcessGifts"));

                // A later sync (a buy-later order's) reads back the key the server was told of.
                SyncWithBackendResult? synced = null;
                // synced is nullable, so null means the callback has not run yet; the TakeLocal
                // merge must report SyncSuccess within 10 seconds.
                BackendInteractor.TrySyncWithBackend(result => synced = result, new DataMerger(DataMergeType.TakeLocal, false));
                Assert.True(Engine.RunUntil(() => synced != null, 10f));
                Assert.Equal(SyncWithBackendResult.SyncSuccess, synced);
            });
        }

        [Fact]
        public void InviteListsTheFacebookFriendsWhoDoNotPlayAndSendsTheRequestToThoseSelected()
        {
            // Three friends who do not play are written to facebook.json and named through
            // GAME_FACEBOOK_FRIENDS; the finally block clears the variable even when an assert
            // fails, so later tests do not see these friends.
            string friends = System.IO.Path.Combine(DataPath, "facebook.json");
            System.IO.Directory.CreateDirectory(DataPath);
            System.IO.File.WriteAllText(friends, "[{\"id\":\"i1\",\"name\":\"Dan\"},{\"id\":\"i2\",\"name\":\"Eve\"},{\"id\":\"i3\",\"name\":\"Fay\"}]");
            Environment.SetEnvironmentVariable("GAME_FACEBOOK_FRIENDS", friends);
            try
            {
                WithServerData(FriendsAndLevels, () =>
                {
                    Game.Start();
                    Play("call SceneGuiWelcom.OnFacebookClick", "wait 10", "call SceneGuiAdv.OnAddEnergyClick", "wait 2",
                        "call GetLivesWindow.OnFriendsClick", "wait 2", "call AskWindow.OnInviteFriendsClicked", "wait 2");
                    Assert.Equal(PopupType.InviteFriendsWindow, WindowController.CurrentWindowType);
                    var window = (InviteFriendsWindow)WindowController.I.FocusWindow;
                    // Rows with a null Id are ignored, and the remaining ones must be exactly i1,
                    // i2 and i3.
                    var rows = window.GetComponentsInChildren<FriendItem>().Where(item => item.Id != null).ToList();
                    Assert.Equal(new[] { "i1", "i2", "i3" }, rows.Select(item => item.Id).OrderBy(id => id));
                    // Every row except i3 is selected, so the logged request goes to 2 friends, i1
                    // and i2.
                    rows.ForEach(item => item.Toggle.isOn = item.Id != "i3");
                    Play("call InviteFriendsWindow.Invite", "wait 2");

                    Assert.Contains("SPFacebook.AppRequest 'Play with me!' to 2 friends: i1, i2", Log.ToString());
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_FACEBOOK_FRIENDS", null);
            }
        }

        [Fact]
        public void APlayerWithNoSocialNetworkHasNoOneToInvite()
        {
            StartUntilReady();

            // With no sign-in, the invite button only logs that it is unavailable and opens no
            // window.
            PlatformSpecificFactory.InviteButtonAction();
            Engine.Run(2f);

            Assert.Contains("not available outside of social network", Log.ToString());
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
        }

        [Fact]
        public void TheServerHoldsTheLivesTheGameShowsAfterTheFirstStart()
        {
            StartUntilReady();

            Assert.Equal(5, PlayerProfile.Energy);
            // LiveInfo.Lives on the server matches the 5 the profile shows, which means the first
            // start posted the player's resources.
            Assert.Equal(5, (int)JsonMapper.ToObject(Server("/api/UserResource/GetUserResource"))["LiveInfo"]["Lives"]);
        }

        [Fact]
        public void AGoldOrderToBuyLaterSyncsAndReachesTheStoreWhichLeavesItUnpaid()
        {
            StartUntilReady();
            // The buy window needs payments to be available, so the test waits up to 30 seconds
            // for that first.
            Assert.True(Engine.RunUntil(() => SSingleton<PaymentsMaker>.I.IsAvailable, 30f));
            int gold = PlayerProfile.Gold;
            BuyGoldWindow.TryOpen();
            Engine.Run(2f);

            ((BuyGoldWindow)WindowController.I.FocusWindow).OnBuyGoldClick(1);
            // OnBuyGoldClick(1) orders gold_pack_1. After 25 seconds the sync has given no
            // unexpected result, the store has reported the purchase as failed, and gold is
            // unchanged.
            Engine.Run(25f);

            Assert.DoesNotContain("Unexpected sync result", Log.ToString());
            Assert.Contains("Product gold_pack_1 purchase Failed", Log.ToString());
            Assert.Equal(gold, PlayerProfile.Gold);
        }
    }
}

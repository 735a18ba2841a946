/*
 * Tests what the save keeps: level states and best results, lives and their regeneration time,
 * gold and boosters, syncing with the backend, and the save file's key rules. StartNewPlayer
 * resets the save and the profile. Where a test needs a second start, RunHostProcess runs the host
 * again on the same folder, and a new PersistentDataSaver reads back what that run left. The sync
 * tests post the server's side first, then merge and read both sides.
 */
using System;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Progress, lives, gold and boosters persist. The play happens in this process; the
    // second start is a fresh run of the host with the same save folder, and the save is read
    // back by the game's own reader of that folder (a new PersistentDataSaver).
    public class SaveTests : GameTest
    {
        // A started game with an empty save, as a new player.
        private void StartNewPlayer()
        {
            Game.Start();
            SaveManager.DeleteAll();
            // Init runs after DeleteAll, so the profile is built from the empty save.
            PlayerProfile.Init();
        }

        private static LevelStats SavedLevel(PersistentDataSaver save, int level)
        {
            // Each level's stats are stored as serialized text under LevelStatsKey followed by the
            // level index.
            return DataEditor.Deserialize<LevelStats>(save.GetString("LevelStatsKey" + level));
        }

        [Fact]
        public void AWonLevelOpensTheNextAndStaysDoneWithScoreAndStarsAfterASecondStart()
        {
            StartNewPlayer();
            Assert.Equal(LevelState.Opened, PlayerProfile.GetLevelState(0));
            Assert.Equal(LevelState.Closed, PlayerProfile.GetLevelState(1));

            PlayerProfile.SetCurrentLevel(0);
            PlayerProfile.DecreaseEnergy();
            // One life spent and level 0 won with 1200 points and 2 stars; level 1 opens at once,
            // before any save is read back.
            PlayerProfile.CompleteLevel(1200, 2);
            Assert.Equal(LevelState.Opened, PlayerProfile.GetLevelState(1));
            RunHostProcess("wait 5");

            var save = new PersistentDataSaver();
            var won = SavedLevel(save, 0);
            Assert.Equal(LevelState.Done, won.State);
            Assert.Equal(1200, won.Score);
            Assert.Equal(2, won.Stars);
            // Level 2 was never reached, so it has no key; the 5 lives of a new player minus the 1
            // spent leave 4.
            Assert.False(save.HasKey("LevelStatsKey2"));
            Assert.Equal(4, save.GetInt("EnergyKey"));
        }

        [Fact]
        public void ReplayingALevelKeepsTheBestScoreAndStars()
        {
            StartNewPlayer();
            PlayerProfile.CompleteLevel(0, 1000, 3);
            // Best values are kept field by field: 1000/3 followed by 2000/1 is saved as 2000
            // points with 3 stars.
            PlayerProfile.CompleteLevel(0, 2000, 1);

            var won = SavedLevel(new PersistentDataSaver(), 0);
            Assert.Equal(2000, won.Score);
            Assert.Equal(3, won.Stars);
        }

        [Fact]
        public void EveryLevelBeforeTheHighestDoneCountsAsDone()
        {
            StartNewPlayer();
            SaveManager.SaveLevelProgress(3, new LevelStats { State = LevelState.Done, Score = 10, Stars = 1 });
            // Only level 3 is saved, as done; after Init, levels 0 to 2 also count as done, the
            // opened level number is 4 and level 5 stays closed.
            PlayerProfile.Init();

            Assert.Equal(LevelState.Done, PlayerProfile.GetLevelState(2));
            Assert.Equal(4, PlayerProfile.GetOpenedLevelNum());
            Assert.Equal(LevelState.Closed, PlayerProfile.GetLevelState(5));
        }

        [Fact]
        public void GoldAndBoostersSpentAreKeptAfterASecondStart()
        {
            StartNewPlayer();
            PlayerProfile.IncreaseGold(30, false);
            PlayerProfile.IncreaseGold(100, true);
            int purchasedSpent, givenSpent;
            // 30 given plus 100 bought minus 50 spent leaves 80. The two keys are summed because
            // the test does not fix how DecreaseGold splits the spending between them.
            PlayerProfile.DecreaseGold(50, out purchasedSpent, out givenSpent);
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, -1);
            RunHostProcess("wait 5");

            var save = new PersistentDataSaver();
            Assert.Equal(80, save.GetInt("PurchasedGoldKey") + save.GetInt("GoldKey"));
            // One lollipop used, leaving the 2 asserted.
            Assert.Equal(2, save.GetInt("BoosterAmountKey" + BoosterType.LollipopBoost));
        }

        [Fact]
        public void LivesComeBackOnePerRegenerationTimeAcrossARestart()
        {
            StartNewPlayer();
            PlayerProfile.DecreaseEnergy(3);
            // 65 minutes gone at 30 minutes a life: two lives back, 5 minutes carried over.
            SaveManager.SaveEnergyLastTime(DateTime.UtcNow.AddMinutes(-65));
            string output = RunHostProcess("wait 5");

            var save = new PersistentDataSaver();
            // 5 lives minus 3 gives 2, plus 2 regenerated gives 4. The saved time lies about 5
            // minutes back, within a 4.5 to 7 minute window that allows for run time.
            Assert.Equal(4, save.GetInt("EnergyKey"));
            Assert.InRange((DateTime.UtcNow - DateTime.Parse(save.GetString("LastTimeKey"))).TotalMinutes, 4.5, 7);
            Assert.Contains("Update lives by time", output);
        }

        // Sync: the more lives and the earlier issue date win, and the server is told the merged lives.
        [Fact]
        public void ASyncKeepsTheMoreLivesAndTheEarlierIssueDateAndPostsThemBack()
        {
            StartNewPlayer();
            // Locally 3 lives, with the last life time set at about now.
            PlayerProfile.DecreaseEnergy(2);
            Engine.Run(1f);
            string link = PlatformSpecificFactory.CreateConfig().GetBackendLink() + "/api/UserResource/";
            string issued = DateTime.UtcNow.AddMinutes(-10).ToString("s");
            // The server side gets 1 life issued 10 minutes ago, with the date in the "s" sortable
            // format that the later asserts compare as text.
            new WWW(link + "SaveLives", Encoding.UTF8.GetBytes("{\"Lives\":1,\"LivesIssueDate\":\"" + issued + "\"}"), null);

            BackendInteractor.TrySyncWithBackend(result => { }, new DataMerger(DataMergeType.Merge));
            Engine.Run(5f);

            JsonData lives = JsonMapper.ToObject(new WWW(link + "GetUserResource").text)["LiveInfo"];
            // Locally 3 lives against 1 on the server, so 3 is kept; the server's earlier date
            // replaces the local one, and both are posted back to the server.
            Assert.Equal(3, PlayerProfile.Energy);
            Assert.Equal(issued, new PersistentDataSaver().GetString("LastTimeKey"));
            Assert.Equal(3, (int)lives["Lives"]);
            Assert.Equal(issued, (string)lives["LivesIssueDate"]);
        }

        // Sync: a level won only on the server is taken; a better local result is kept and sent to the server.
        [Fact]
        public void ASyncTakesLevelsWonElsewhereAndKeepsTheBetterLocalResult()
        {
            StartNewPlayer();
            PlayerProfile.CompleteLevel(0, 2000, 3);
            string link = PlatformSpecificFactory.CreateConfig().GetBackendLink() + "/api/UserProgress/";
            // The server stand-in answers a path with what was last posted to it.
            new WWW(link + "GetBestResults", Encoding.UTF8.GetBytes("[{\"Level\":0,\"Score\":900,\"Stars\":2},{\"Level\":1,\"Score\":500,\"Stars\":1}]"), null);

            BackendInteractor.TrySyncWithBackend(result => { }, new DataMerger(DataMergeType.Merge));
            Engine.Run(5f);

            // Level 0 keeps the local 2000 over the server's 900. Level 1 is taken from the server
            // as done with 500, so level 2 opens. The local 2000 is sent in SaveProgressMerge.
            Assert.Equal(2000, PlayerProfile.GetLevelScore(0));
            Assert.Equal(LevelState.Done, PlayerProfile.GetLevelState(1));
            Assert.Equal(500, SavedLevel(new PersistentDataSaver(), 1).Score);
            Assert.Equal(LevelState.Opened, PlayerProfile.GetLevelState(2));
            Assert.Contains("\"Score\":2000", new WWW(link + "SaveProgressMerge").text);
        }

        [Fact]
        public void FirstStartCopiesTheDefaultSaveAndDeleteIsKept()
        {
            // No game start: creating the saver copies the default save into DataPath, and the
            // sync date in it is the Unix epoch.
            var saver = new PersistentDataSaver();
            Assert.Equal("1970-01-01T00:00:00", saver.GetString("LevelsSyncDate"));
            Assert.True(File.Exists(Path.Combine(DataPath, "PersistentData")));

            saver.Delete("LevelsSyncDate");

            // A second saver reads the file again, so the deletion was written to disk.
            Assert.False(new PersistentDataSaver().HasKey("LevelsSyncDate"));
        }

        [Fact]
        public void AKeyKeepsTheTypeItWasSavedWith()
        {
            var saver = new PersistentDataSaver();
            saver.SaveInt("GoldKey", 10);

            // Once a key is saved as an int, saving a string to it throws. GetString still reads
            // it as "10", and GetInt returns the given default 7 for a key that is absent.
            Assert.Throws<Exception>(() => saver.SaveString("GoldKey", "10"));
            Assert.Equal("10", saver.GetString("GoldKey"));
            Assert.Equal(7, saver.GetInt("PurchasedGoldKey", 7));
        }
    }
}

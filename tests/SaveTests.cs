using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void SavedValuesComeBackFromTheFileOnTheNextStart()
        {
            var saver = new PersistentDataSaver();
            saver.SaveInt("EnergyKey", 3);
            saver.SaveFloat("Volume", 0.5f);
            saver.SaveBool("IsStartDialogShown", true);

            var next = new PersistentDataSaver();

            Assert.Equal(3, next.GetInt("EnergyKey"));
            Assert.Equal(0.5f, next.GetFloat("Volume"));
            Assert.True(next.GetBool("IsStartDialogShown"));
            Assert.Contains("\"EnergyKey\":3", File.ReadAllText(Path.Combine(DataPath, "PersistentData")));
        }

        [Fact]
        public void FirstStartCopiesTheDefaultSaveAndDeleteIsKept()
        {
            var saver = new PersistentDataSaver();
            Assert.Equal("1970-01-01T00:00:00", saver.GetString("LevelsSyncDate"));
            Assert.True(File.Exists(Path.Combine(DataPath, "PersistentData")));

            saver.Delete("LevelsSyncDate");

            Assert.False(new PersistentDataSaver().HasKey("LevelsSyncDate"));
        }

        [Fact]
        public void AKeyKeepsTheTypeItWasSavedWith()
        {
            var saver = new PersistentDataSaver();
            saver.SaveInt("GoldKey", 10);

            Assert.Throws<Exception>(() => saver.SaveString("GoldKey", "10"));
            Assert.Equal("10", saver.GetString("GoldKey"));
            Assert.Equal(7, saver.GetInt("PurchasedGoldKey", 7));
        }
    }
}

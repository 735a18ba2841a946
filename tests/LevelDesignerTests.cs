using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The level designer and the default-files updater, each started by its scene's name, with a data folder of the
    // test's own (GAME_DATA_PATH).
    public class LevelDesignerTests : GameTest, IDisposable
    {
        private readonly string assets;

        public LevelDesignerTests()
        {
            assets = Path.Combine(DataPath, "Assets");
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", assets);
            HostScene = "LevelDesigner";
        }

        public new void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            base.Dispose();
        }

        private string Play(string scene, params string[] commands)
        {
            Assert.True(Game.Start(scene));
            foreach (string command in commands)
            {
                Game.Command(command);
            }
            return Game.Out.ToString();
        }

        [Fact]
        public void TheNewLevelWindowMakesAFieldOfTheTypedSizeAndStaysOpenOnAnEmptyField()
        {
            string output = Play("LevelDesigner", "call LDWindowsController.OpenWindow NewLevel",
                "type LDNewLevelWindow.columnsCountField 7", "type LDNewLevelWindow.rowsCountField 8", "call LDNewLevelWindow.OkClicked",
                "call LDWindowsController.OpenWindow NewLevel", "type LDNewLevelWindow.rowsCountField", "call LDNewLevelWindow.OkClicked",
                "show");

            Assert.Equal(7, SingleScript<LDField>.I.CurrentColumnsCount);
            Assert.Equal(8, SingleScript<LDField>.I.CurrentRowsCount);
            Assert.Equal(8, output.Split('\n').Count(l => l == "field |I:|I:|I:|I:|I:|I:|I:|"));
            Assert.Contains("text rowsCountField: \n", output);
            Assert.Contains("FormatException", Log.ToString());
        }

        [Fact]
        public void ASelectedCommandRunsOnEachClickedCellUntilItIsSelectedAgain()
        {
            string output = Play("LevelDesigner",
                "call LDCommandSelector.SelectCommand DisableCell", "call LDCell#0,8.CellClicked",
                "call LDCommandSelector.SelectCommand Item ItemType.Red", "call LDCell#1,8.CellClicked",
                "call LDCommandSelector.SelectCommand Item ItemType.Red", "call LDCell#2,8.CellClicked",
                "call LDCommandSelector.SelectCommand Generator BaseGeneratorInfo(GeneratorEnabled=True)", "call LDCell#3,8.CellClicked",
                "show");

            Assert.Contains("field ||I:R|I:|I:|I:|I:|I:|I:|I:|\n", output);
            Assert.Contains("pathways ||V|V|V*|V|V|V|V|V|\n", output);
        }

        // A shipped level loaded through the files browser and saved under another number is written back as it was;
        // saved, it loads back into the field; a name without a number leaves the browser open.
        [Fact]
        public void ALevelSavedThroughTheFilesBrowserIsInTheShippedFormatAndLoadsBack()
        {
            string levels = Path.Combine(assets, "StreamingAssets", "Levels");
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels");
            string[] files = { "Level", "Goal", "Pathways", "LevelOptions" };
            Directory.CreateDirectory(levels);
            foreach (string file in files)
            {
                File.Copy(Path.Combine(shipped, file + "5.txt"), Path.Combine(levels, file + "5.txt"));
            }

            string output = RunHostProcess("call LDWindowsController.OpenWindow FilesBrowser LDFilesBrowserWindowModel(Load)",
                "call LDFilesBrowserWindow.DirectoryClicked StreamingAssets", "call LDFilesBrowserWindow.DirectoryClicked Levels",
                "call LDFilesBrowserWindow.FileClicked Level5.txt", "call LDFilesBrowserWindow.OkClicked",
                "call LDWindowsController.OpenWindow FilesBrowser LDFilesBrowserWindowModel(Save)",
                "type LDFilesBrowserWindow.currentFileText Level6", "call LDFilesBrowserWindow.OkClicked",
                "call LDField.CreateNew", "call LDWindowsController.OpenWindow FilesBrowser LDFilesBrowserWindowModel(Load)",
                "type LDFilesBrowserWindow.currentFileText Pathways6.txt", "call LDFilesBrowserWindow.OkClicked", "show",
                "call LDWindowsController.OpenWindow FilesBrowser LDFilesBrowserWindowModel(Save)",
                "type LDFilesBrowserWindow.currentFileText new", "call LDFilesBrowserWindow.OkClicked", "show");

            foreach (string file in files)
            {
                Assert.Equal(File.ReadAllText(Path.Combine(shipped, file + "5.txt")), File.ReadAllText(Path.Combine(levels, file + "6.txt")));
            }
            string[] shows = output.Split("> show").Skip(1).ToArray();
            foreach (string row in File.ReadAllLines(Path.Combine(shipped, "Level5.txt")).Where(r => r.Length > 0))
            {
                Assert.Contains("field " + row + "\n", shows[0]);
            }
            Assert.DoesNotContain("text currentPathLabel", shows[0]);
            Assert.Contains("text currentPathLabel: " + levels + "/\n", shows[1]);
            Assert.Equal(8, Directory.GetFiles(levels).Length);
        }

        // A level with a file missing is not loaded: the field being made stays, and so does the browser.
        [Fact]
        public void ALevelWithAFileMissingLeavesTheFieldAsItWas()
        {
            string levels = Path.Combine(assets, "StreamingAssets", "Levels");
            Directory.CreateDirectory(levels);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Level5.txt"), Path.Combine(levels, "Level5.txt"));

            string output = RunHostProcess("call LDWindowsController.OpenWindow NewLevel",
                "type LDNewLevelWindow.columnsCountField 7", "type LDNewLevelWindow.rowsCountField 8", "call LDNewLevelWindow.OkClicked",
                "call LDWindowsController.OpenWindow FilesBrowser LDFilesBrowserWindowModel(Load)",
                "call LDFilesBrowserWindow.DirectoryClicked StreamingAssets", "call LDFilesBrowserWindow.DirectoryClicked Levels",
                "call LDFilesBrowserWindow.FileClicked Level5.txt", "call LDFilesBrowserWindow.OkClicked", "show");

            Assert.Equal(8, output.Split('\n').Count(l => l == "field |I:|I:|I:|I:|I:|I:|I:|"));
            Assert.Contains("text currentPathLabel: " + levels + "/\n", output);
        }

        [Fact]
        public void TheDefaultFilesUpdaterWritesTheServersFilesIntoTheDataFolder()
        {
            string resources = Path.Combine(assets, "Resources");
            Directory.CreateDirectory(resources);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "PersistentData.txt"), Path.Combine(resources, "PersistentData.txt"));

            WithServerData("{\"/api/Level/GetAll\":[{\"Num\":1}],\"/api/Localization/GetAll\":[{\"Key\":\"a\"}],\"/api/Settings/Get\":{\"Lives\":5}}",
                () => Play("DefaultFilesUpdater", "wait 1"));

            Assert.Contains("Default files updated", Log.ToString());
            Assert.Equal("[{\"Num\":1}]", File.ReadAllText(Path.Combine(resources, "Levels.txt")));
            Assert.Equal("[{\"Key\":\"a\"}]", File.ReadAllText(Path.Combine(resources, "Localizations.txt")));
            Assert.Equal("{\"Lives\":5}", File.ReadAllText(Path.Combine(resources, "Settings.txt")));
            JsonData strings = JsonMapper.ToObject(File.ReadAllText(Path.Combine(resources, "PersistentData.txt")))["Strings"];
            Assert.True(DateTime.TryParse((string)strings["LevelsSyncDate"], out _));
            Assert.Equal((string)strings["LevelsSyncDate"], (string)strings["LocalizationsSyncDate"]);
        }
    }
}

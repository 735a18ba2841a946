/*
 * Runs two kinds of checks. The first kind parses and validates levels through
 * GameInfoStateProvider, GameInfoStateParser and GameInfoStateValidator and needs no scene. The
 * second kind starts the Game scene on level 1 through StartLevel, repaints it with Paint into a
 * known pattern, then asks MatchThreeGame, MatchSuggestor or the board for matches, swap rules,
 * suggestions or a shuffle. The level-designer tests instantiate LDField and LDCommandSelector
 * from Resources and drive them directly, without the editor scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Models;
using Assets.Scripts.Gameplay.SwapMatchingStrategy;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Levels from their data files, the match rules on a board FieldLoader built, the level designer.
    public class LevelsTests : GameTest
    {
        /// <summary>
        /// Paint indexes these colours by (col + 2 * row) % 4, so along a row all four alternate
        /// and along a column two alternate: (0,0) is Blue, (1,0) Green, (0,1) Yellow, (1,1) Pink
        /// and (0,2) Blue again.
        /// </summary>
        private static readonly ItemType[] Background = { ItemType.Blue, ItemType.Green, ItemType.Yellow, ItemType.Pink };

        // Starts the Game scene on a level index; a given state is put in the parsed-levels cache first.
        private Board StartLevel(int levelIndex, GameInfoState state = null)
        {
            // A given state is stored in ParsedLevelsKeeper before LoadScene so the board built
            // for the scene can take it; Engine.Run(2f) then lets the scene settle, and the single
            // Board instance is returned.
            Game.Start();
            PlayerProfile.SetCurrentLevel(levelIndex);
            if (state != null)
            {
                ParsedLevelsKeeper.I.SaveGameInfoState(levelIndex, state);
            }
            SceneManager.LoadScene("Game");
            Engine.Run(2f);
            return SingleScript<Board>.Instance;
        }

        // Level 1 is 7x7. The background has no line and no move; the given cells are painted red.
        private static void Paint(Board board, params (int col, int row)[] red)
        {
            // The loops are fixed at 7 by 7, so Paint fits only a 7x7 board; every item is reset
            // with SpecialItemType.None, which strips any earlier special.
            for (var col = 0; col < 7; col++)
            {
                for (var row = 0; row < 7; row++)
                {
                    // For example, (2,1) gives (2 + 2) % 4 = 0, which is Blue, unless (2,1) is in
                    // the red list.
                    var type = red.Contains((col, row)) ? ItemType.Red : Background[(col + 2 * row) % 4];
                    board.GetItemByPosition(new Position(col, row)).SetType(SpecialItemType.None, type);
                }
            }
        }

        /// <summary>
        /// Reads the four text assets of file number n from Resources/Levels into a LevelModel.
        /// </summary>
        private static LevelModel BundledLevel(int n)
        {
            return new LevelModel
            {
                Level = Resources.Load<TextAsset>("Levels/Level" + n).text,
                Goal = Resources.Load<TextAsset>("Levels/Goal" + n).text,
                Options = Resources.Load<TextAsset>("Levels/LevelOptions" + n).text,
                Pathways = Resources.Load<TextAsset>("Levels/Pathways" + n).text
            };
        }

        [Theory]
        [InlineData(1, GoalInfo.GoalType.Score)]
        [InlineData(2, GoalInfo.GoalType.Bear)]
        [InlineData(3, GoalInfo.GoalType.HoneyBear)]
        [InlineData(4, GoalInfo.GoalType.Bottle)]
        [InlineData(5, GoalInfo.GoalType.Bubble)]
        [InlineData(6, GoalInfo.GoalType.Bear)]
        [InlineData(7, GoalInfo.GoalType.WhiteChocolate)]
        [InlineData(8, GoalInfo.GoalType.Bear)]
        [InlineData(9, GoalInfo.GoalType.BlackChocolate)]
        [InlineData(10, GoalInfo.GoalType.Chocolate)]
        [InlineData(11, GoalInfo.GoalType.Spread)]
        public void EveryBundledLevelParsesIntoAValidLevelOfItsGoal(int n, GoalInfo.GoalType goal)
        {
            // Provide takes a zero-based index, so level n is Provide(n - 1).
            var state = GameInfoStateProvider.Provide(n - 1);

            Assert.Equal(goal, state.GoalType);
            // There is one cell per map square (7x7 gives 49) and as many enabled generators as
            // columns.
            Assert.Equal(state.MapWidth * state.MapHeight, state.Cells.Length);
            Assert.Equal(state.MapWidth, state.PathwaysInfo.GeneratorInfos.Count(g => g.GeneratorEnabled));
            Assert.True(new GameInfoStateValidator().Validate(state).IsValid);
        }

        [Fact]
        public void EveryLevelOfTheMapShipsAsAValidLevel()
        {
            // The level count comes from AdventureSceneConfig and must be at least 30; a failure
            // reports the 1-based level number.
            int levels = AdventureSceneConfig.Instance.GetLevelsAmount();

            Assert.True(levels >= 30);
            for (int i = 0; i < levels; i++)
            {
                Assert.True(new GameInfoStateValidator().Validate(GameInfoStateProvider.Provide(i)).IsValid, "level " + (i + 1));
            }
        }

        [Fact]
        public void GoalDataIsReadAsTheLevelTextsSayIt()
        {
            Assert.Equal(1000, GameInfoStateProvider.Provide(0).TargetScore);
            var score = GameInfoStateProvider.Provide(9);
            Assert.Equal(40, score.LevelOptionsInfo.MovesCount);
            Assert.Equal(6, score.LevelOptionsInfo.ItemTypes.Count);
            // Among the cells whose type starts with R, level 10 must have exactly one R and one
            // RR, compared in sorted order.
            Assert.Equal(new[] { "R", "RR" }, score.Cells.Where(c => c.Type.StartsWith("R")).Select(c => c.Type).OrderBy(t => t));
            Assert.Equal(GeneratorType.Queue, score.PathwaysInfo.GeneratorInfos[0].GeneratorType);
            var timerBomb = score.Map.Single(i => i.SpecialType == SpecialItemType.TimerBomb);
            Assert.Equal((5, 2, 30), (timerBomb.Col, timerBomb.Row, (int)timerBomb.SpecialItemTypeParam));

            var bears = GameInfoStateProvider.Provide(1).Bears;
            Assert.Equal(new[] { 1, 1 }, bears.Sizes);
            Assert.Equal(8, bears.Positions.Count);
            Assert.Equal(3, GameInfoStateProvider.Provide(2).HoneyBears.Positions.Count);
            Assert.Equal((5, 2), (GameInfoStateProvider.Provide(3).BottleInfo.TargetCount, GameInfoStateProvider.Provide(3).BottleInfo.StartCount));
            Assert.Equal(new Position(3, 0), GameInfoStateProvider.Provide(4).BubbleInfo.Positions.Single());
            Assert.Equal(2, GameInfoStateProvider.Provide(8).Cells.Count(c => c.Type.Contains("B")));
            Assert.Equal(1, GameInfoStateProvider.Provide(10).Cells.Count(c => c.Type.Contains("S")));
        }

        [Fact]
        public void LayersItemsGeneratorsAndPortalsAreRead()
        {
            // Text rows run from the top of the map down: the RR cell written in the first row is
            // read as row 1, and the timer bomb in the second row is read as row 0.
            var state = GameInfoStateParser.ParseLevel("0.0\n|RR:|I:R#|\n|H:|CCIX:?%6|\n");
            Assert.Equal("RR", state.Cells.Single(c => c.Col == 0 && c.Row == 1).Type);
            // Items stand where "I" is written; honey alone holds none (a honey bear sits there).
            Assert.Equal(2, state.Map.Length);
            var bomb = state.Map.Single(i => i.Col == 1 && i.Row == 0);
            Assert.Equal(SpecialItemType.TimerBomb, bomb.SpecialType);
            Assert.Equal(6, bomb.SpecialItemTypeParam);
            // The pathways text is read for a 2 by 2 map; the single listed portal's partner must
            // be of type Out, and the empty last cell leaves PathwayPoints[1, 0] null.
            var paths = GameInfoStateParser.ParsePathways("|V*-:QG:20:VLBB|V:PO1|\n|V:PI1||\n", 2, 2);
            var gen = paths.GeneratorInfos.Single();
            Assert.False(gen.GeneratorEnabled);
            Assert.Equal(new[] { SpecialItemType.VerticalLine, SpecialItemType.Bomb }, gen.SpecialItemTypes);
            Assert.Equal(PathwayPortalType.Out, paths.PathwayPortals.Single().OtherPathwayPortal.Type);
            Assert.Null(paths.PathwayPoints[1, 0]);
        }

        [Fact]
        public void ValidatorRefusesBrokenLevels()
        {
            // The model is repaired one part at a time, so each Validate must report the part just
            // broken while the earlier parts now pass: two item types fail Options, then a Bottle
            // goal with no further lines fails Goal, then an in-portal with no out-portal in the
            // text fails Pathways.
            var model = new LevelModel { Level = "|I:|I:|\n", Pathways = "|V*|V*|\n", Options = "MovesCount:5\nItemTypesCount:2\n", Goal = "Score\n100\n" };
            Assert.Equal(ValidationType.Options, new GameInfoStateValidator().Validate(GameInfoStateParser.Parse(model)).Type);
            model.Options = "MovesCount:5\nItemTypesCount:4\n";
            model.Goal = "Bottle\n";
            Assert.Equal(ValidationType.Goal, new GameInfoStateValidator().Validate(GameInfoStateParser.Parse(model)).Type);
            model.Pathways = "|V:PI1|V|\n";
            Assert.Equal(ValidationType.Pathways, new GameInfoStateValidator().Validate(GameInfoStateParser.Parse(model)).Type);
        }

        [Fact]
        public void BoardFallsBackToTheFirstLevelWhenItsLevelIsRefused()
        {
            var broken = GameInfoStateParser.Parse(new LevelModel { Level = "|I:|I:|I:|\n", Pathways = "|V*|V*|V*|\n", Options = "MovesCount:5\nItemTypesCount:2\n", Goal = "Score\n100\n" });

            // StartLevel puts the broken state into the cache for index 3, so the board meets the
            // refused level while loading.
            var board = StartLevel(3, broken);

            // The refused level is 3x1 with two colours; the first level is 7x7.
            Assert.Contains("Loading 1st level.", Log.ToString());
            // GetCell at (6,6) is non-null only on a board at least 7 wide.
            Assert.NotNull(board.GetCell(new Position(6, 6)));
        }

        [Theory]
        [InlineData("three", null)]
        [InlineData("four", SpecialItemType.VerticalLine)]
        [InlineData("five", SpecialItemType.Flash)]
        [InlineData("T", SpecialItemType.Bomb)]
        [InlineData("L", SpecialItemType.Bomb)]
        [InlineData("square", SpecialItemType.Butterfly)]
        [InlineData("bigT", SpecialItemType.ColorBomb)]
        public void MatchesOnTheLoadedBoardLeaveTheBonusOfTheirShape(string shape, SpecialItemType? bonus)
        {
            // Coordinates are (col, row); note that the four lying along row 3 is expected to
            // leave a VerticalLine, while T and L both leave a Bomb.
            var shapes = new Dictionary<string, (int, int)[]>
            {
                { "three", new[] { (0, 3), (1, 3), (2, 3) } },
                { "four", new[] { (0, 3), (1, 3), (2, 3), (3, 3) } },
                { "five", new[] { (0, 3), (1, 3), (2, 3), (3, 3), (4, 3) } },
                { "T", new[] { (0, 5), (1, 5), (2, 5), (1, 4), (1, 3) } },
                { "L", new[] { (0, 5), (0, 4), (0, 3), (1, 3), (2, 3) } },
                { "square", new[] { (0, 0), (1, 0), (0, 1), (1, 1) } },
                { "bigT", new[] { (0, 5), (1, 5), (2, 5), (3, 5), (4, 5), (2, 4), (2, 3) } },
            };
            var board = StartLevel(0);
            Paint(board, shapes[shape]);

            // The found group and the painted shape are compared after sorting by Col * 10 + Row,
            // a key that is unique on a 7x7 board: (2,3) gives 23.
            var result = board.Game.CheckExistingMatches(null);

            var group = Assert.Single(result.MatchedItemsGroups);
            Assert.Equal(shapes[shape].Select(p => new Position(p.Item1, p.Item2)).OrderBy(p => p.Col * 10 + p.Row), group.OrderBy(p => p.Col * 10 + p.Row));
            // RespawnedItems may hold at most one item, carrying the expected bonus; for a plain
            // three nothing is respawned and SingleOrDefault gives null.
            Assert.Equal(bonus, result.RespawnedItems.Select(i => (SpecialItemType?)i.SpecialType).SingleOrDefault());
        }

        [Fact]
        public void APShapeTakesOnlyItsOwnCellsWhenALoneSquareOfItsColourComesFirst()
        {
            // The P is the 2x2 block at columns 4 to 5, rows 3 to 4, plus (6,3); one group must be
            // exactly those five cells, so the P is neither cut down to a square nor merged with
            // the corner square.
            var square = new[] { (0, 0), (1, 0), (0, 1), (1, 1) };
            var pShape = new[] { (4, 3), (5, 3), (4, 4), (5, 4), (6, 3) };
            var board = StartLevel(0);
            Paint(board, square.Concat(pShape).ToArray());

            var result = board.Game.CheckExistingMatches(null);

            Assert.Equal(2, result.MatchedItemsGroups.Count);
            Assert.Contains(result.MatchedItemsGroups, g => g.OrderBy(p => p.Col * 10 + p.Row).SequenceEqual(pShape.Select(p => new Position(p.Item1, p.Item2)).OrderBy(p => p.Col * 10 + p.Row)));
        }

        [Theory]
        [InlineData(SpecialItemType.Flash, SpecialItemType.Flash, typeof(UniversalBombWithUniversalBombMatchingStrategy))]
        [InlineData(SpecialItemType.ColorBomb, SpecialItemType.ColorBomb, typeof(ColorBombWithColorBombMatchingStrategy))]
        [InlineData(SpecialItemType.ColorBomb, SpecialItemType.Flash, typeof(ColorBombWithUniversalBombMatchingStrategy))]
        [InlineData(SpecialItemType.Bomb, SpecialItemType.Bomb, typeof(BombWithBombMatchingStrategy))]
        [InlineData(SpecialItemType.VerticalLine, SpecialItemType.HorizontalLine, typeof(LinearBombWithLinearBombMatchingStrategy))]
        [InlineData(SpecialItemType.Bomb, SpecialItemType.HorizontalLine, typeof(LinearBombWithBombSwapMatchingStrategy))]
        [InlineData(SpecialItemType.Flash, SpecialItemType.Butterfly, typeof(UniversalBombMatchingStrategy))]
        [InlineData(SpecialItemType.ColorBomb, SpecialItemType.Butterfly, typeof(ColorBombSwapMatchingStrategy))]
        [InlineData(SpecialItemType.Butterfly, SpecialItemType.VerticalLine, typeof(ButterflyWithLinearBombMatchingStrategy))]
        [InlineData(SpecialItemType.Butterfly, SpecialItemType.Bomb, typeof(ButterflyWithBombMatchingStrategy))]
        [InlineData(SpecialItemType.Butterfly, SpecialItemType.Butterfly, typeof(ButterflyWithButterflyMatchingStrategy))]
        [InlineData(SpecialItemType.Flash, SpecialItemType.None, typeof(UniversalBombMatchingStrategy))]
        [InlineData(SpecialItemType.None, SpecialItemType.ColorBomb, typeof(ColorBombSwapMatchingStrategy))]
        public void EachSwapOfTwoSpecialsIsTakenByItsOwnRule(SpecialItemType first, SpecialItemType second, Type rule)
        {
            var board = StartLevel(0);
            Paint(board);
            // After Paint, the two neighbouring items in row 3 are given the specials under test
            // on different colours, Blue and Green.
            board.GetItemByPosition(new Position(3, 3)).SetType(first, ItemType.Blue);
            board.GetItemByPosition(new Position(4, 3)).SetType(second, ItemType.Green);
            var cell1 = board.GetCell(new Position(3, 3));
            var cell2 = board.GetCell(new Position(4, 3));

            // The first strategy in GetSwapMatchingStrategies' order whose ValidMatch accepts the
            // pair is taken, so the list's order decides between rules that would both accept.
            var chosen = MatchThreeGame.GetSwapMatchingStrategies().First(s => s.ValidMatch(cell1, cell2, out _));

            Assert.IsType(rule, chosen);
            // The chosen rule must also appear among the bonus swap strategies.
            Assert.Contains(MatchThreeGame.GetBonusSwapMatchingStrategies(), s => s.GetType() == rule);
        }

        [Fact]
        public void SuggestorFindsTheOneMoveThereIsAndNoneOnABoardWithout()
        {
            var board = StartLevel(0);
            Paint(board);

            // On the plain background, both the existence check and the search must find nothing.
            Assert.False(MatchSuggestor.IsAnySuggestedMatch3CombinationExists());
            Assert.Null(MatchSuggestor.FindSuggestedMatch3Combination());

            // Red, red, then red one row up: moving it down makes a line.
            Paint(board, (0, 0), (1, 0), (2, 1));

            Assert.True(MatchSuggestor.IsAnySuggestedMatch3CombinationExists());
            var suggestion = MatchSuggestor.FindSuggestedMatch3Combination();
            // Only (2,0) and (2,1) move, listed in row order.
            Assert.Equal(new[] { new Position(2, 0), new Position(2, 1) }, suggestion.MovingPositions.OrderBy(p => p.Row));
        }

        [Fact]
        public void ShuffleOfABoardWithoutMovesGivesTheSameColoursWithAMove()
        {
            var board = StartLevel(0);
            Paint(board);
            // Builds a list of each item type with its count, sorted by type, over all 49 cells,
            // where i maps to column i % 7 and row i / 7: i = 10 is (3, 1).
            Func<string> colours = () => string.Join(",", Enumerable.Range(0, 49)
                .Select(i => board.GetItemByPosition(new Position(i % 7, i / 7)).Type).GroupBy(t => t).OrderBy(g => g.Key).Select(g => g.Key + "=" + g.Count()));
            var before = colours();

            // Engine.Run(3f) lets the shuffle finish; the colour counts must be unchanged while
            // their places may differ, and a move must now exist.
            board.DebuggingShuffle();
            Engine.Run(3f);

            Assert.Equal(before, colours());
            Assert.True(MatchSuggestor.IsAnySuggestedMatch3CombinationExists());
        }

        [Fact]
        public void LevelDesignerWritesBackTheLevelItRead()
        {
            Game.Start();
            // The prefab is instantiated and one Engine.Step runs before its descriptions are set.
            var field = UnityEngine.Object.Instantiate(Resources.Load<LDField>("LDField"));
            Engine.Step();
            // These are the Level10, Goal10, LevelOptions10 and Pathways10 texts.
            var level = BundledLevel(10);
            // Lines are trimmed and blank ones dropped, so line endings and padding are ignored
            // but row order still counts.
            Func<string, string[]> lines = text => text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();

            field.SetByPathwaysAndLevelDescriptions(level.Pathways, level.Level);
            // The getter returns pathways first and level second, the reverse of the setter's
            // argument order.
            field.GetPathwaysAndLevelDescriptions(out var pathways, out var written);

            Assert.Equal(lines(level.Level), lines(written));
            Assert.Equal(lines(level.Pathways), lines(pathways));
        }

        [Fact]
        public void LevelDesignerToolRunsOnClickedCellsUnlessLocked()
        {
            Game.Start();
            var field = UnityEngine.Object.Instantiate(Resources.Load<LDField>("LDField"));
            var selector = UnityEngine.Object.Instantiate(Resources.Load<LDCommandSelector>("LDCommandSelector"));
            // Wired as the editor scene wires it.
            var holder = new GameObject("LDCommandsExecuter");
            // The holder stays inactive while the private field and commandSelector fields are set
            // by reflection, so the component is not enabled before both references exist.
            holder.SetActive(false);
            var executer = holder.AddComponent<LDCommandsExecuter>();
            typeof(LDCommandsExecuter).GetField("field", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(executer, field);
            typeof(LDCommandsExecuter).GetField("commandSelector", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(executer, selector);
            holder.SetActive(true);
            Engine.Step();
            // A 3x3 field's first text row is row 2, which is why every click uses row 2.
            field.CreateNew(3, 3);
            Func<string> topRow = () => { field.GetPathwaysAndLevelDescriptions(out _, out var text); return text.Split('\n')[0].Trim(); };

            // Two clicks with CellType.Rock1 on (0,2) leave it written as "RR:", with no item.
            selector.SelectCommand(LDCommandType.CellType, CellType.Rock1);
            field.GetCellByPosition(new Position(0, 2)).CellClicked();
            field.GetCellByPosition(new Position(0, 2)).CellClicked();
            selector.SelectCommand(LDCommandType.Item, (ItemType?)ItemType.Red);
            field.GetCellByPosition(new Position(1, 2)).CellClicked();
            Assert.Equal("|RR:|I:R|I:|", topRow());

            // While this test holds a lock, clicks change nothing; after RemoveLock the
            // still-selected DisableCell tool empties cell (2,2).
            executer.AddLock(this);
            selector.SelectCommand(LDCommandType.DisableCell);
            field.GetCellByPosition(new Position(2, 2)).CellClicked();
            Assert.Equal("|RR:|I:R|I:|", topRow());
            executer.RemoveLock(this);
            field.GetCellByPosition(new Position(2, 2)).CellClicked();
            Assert.Equal("|RR:|I:R||", topRow());

            // Selecting the active tool again turns it off.
            selector.SelectCommand(LDCommandType.DisableCell);
            Assert.Null(selector.CurrentCommand);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BoardDiag : GameTest
    {
        private readonly ITestOutputHelper output;
        public BoardDiag(ITestOutputHelper output) { this.output = output; }

        void Enter(Host.Game game)
        {
            game.Start();
            game.Command("call SceneGuiWelcom.OnPlayClick");
            game.Command("wait 3");
            game.Command("call GuestWindow.OnPlayClick");
            for (int i = 0; i < 40 && !SingleScript<Board>.Exists; i++) game.Command("wait 0.1");
        }

        void Grid(int n)
        {
            var board = SingleScript<Board>.I;
            for (int i = 0; i < n; i++)
            {
                string grid = "";
                for (int r = 6; r >= 0; r--) { for (int c = 0; c < 7; c++) { var it = board.GetItemByPosition(board.PositionToGlobal(new Position(c, r))); grid += it == null ? "." : it.Type.ToString().Substring(0, 1); } grid += "|"; }
                output.WriteLine(Time.time + " score " + SingleScript<GameController>.I.ScoreValue + " moves " + board.MovesLeft + " window " + WindowController.CurrentWindowType + " " + grid);
                Game.Command("wait 0.5");
            }
        }

        [Fact]
        public void Diag()
        {
            Enter(Game);
            var board = SingleScript<Board>.I;
            var move = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty) });
            Func<Position, Vector3> scr = p => board.BoardCamera.WorldToScreenPoint(board.transform.position + board.GetBoardCoordinates(p));
            Game.Command("wait 4");
            Game.Drag(scr(move.MoveFromPosition), scr(move.MoveToPosition));
            Game.Command("wait 4");
            Grid(2);
            Engine.Shutdown();
            output.WriteLine("======= second");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Log.GetStringBuilder().Clear();
            var g2 = new Host.Game { Out = new StringWriter() };
            Enter(g2);
            Grid(20);
            output.WriteLine(Log.ToString());
        }
    }
}

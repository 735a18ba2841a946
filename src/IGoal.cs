/*
 * A level goal exposes its progress counters and a check returning CheckGoalAchievedResult. It can
 * also change its count, act on UI goal items and build a GameResult from score and win.
 */
using Assets.Scripts.Gameplay;

public interface IGoal
    {
        int GoalCounter { get; }

        int GoalLeft { get; }        
        
        int MaxGoalCounter { get; }

        GoalInfo.GoalType GoalType { get; }

        CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false);

        void ChangeGoalsCount(object param = null);

        void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction);

        GameResult GetResult(int score, bool isWin);
    }

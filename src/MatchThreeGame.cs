/*
 * Holds one game's loaded field, board abstraction and goal, and supplies the static matching
 * rules: which cell types count as matchable, the cached strategy lists, and the step that turns
 * extracted match effects into a CheckMatchesResult. LoadBoard must run first, since the instance
 * methods read field, goal or gameBoard. CheckExistingMatches sends positions through
 * GroupsExtractor and then Aftermath, which merges each effect's LocalImpact. LeaveZeroMatches
 * recolours items held by the Board singleton, working in local field coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.SwapMatchingStrategy;
using Assets.Scripts.Gameplay.MatchingStrategy;
using Assets.Scripts.Gameplay.MatchingEffect;
using Object = System.Object;
using Debug = UnityEngine.Debug;

public class MatchThreeGame
{
    public GameBoardAbstraction gameBoard;
    public int MoveLeftValue;
    public IGoal goal;
    public Field field;
    
    /// <summary>
    /// Filled by the field loader during LoadBoard.
    /// </summary>
    private List<Position> fixedAtStartItems;

    /// <summary>
    /// Each strategy list is built on first request and then shared by every caller and every
    /// instance.
    /// </summary>
    private static IList<ISwapMatchingStrategy> _swapMatchingStrategies;
    private static IList<ISwapMatchingStrategy> _bonusSwapMatchingStrategies;
    private static IList<IMatchingStrategy> _matchingStrategies;

    public void LoadBoard(GameInfoState game, out bool complexBoard)
    {
        // The field is loaded before GameBoardAbstraction is built from it. InitCameraPosition
        // runs last because it works on that abstraction and sets complexBoard.
        field = new FieldLoader().Load(game, out fixedAtStartItems);
        goal = new FieldLoader().LoadGoal(game);
        SingleScript<Board>.Instance.SetGoal(goal.GoalType, goal.GoalCounter);
        gameBoard = new GameBoardAbstraction(field, game.CameraPositions);
        gameBoard.InitCameraPosition(out complexBoard);
    }

    public GoalInfo GetGameGoalsInfoForDebug(int score, bool isWin)
    {
        return goal.GetResult(score, isWin).GoalInfo;
    }

    public GoalInfo GetGameGoalsInfo()
    {
        // Asks the goal for its result as if the game were won with a score of zero, and reads
        // only the goal info.
        return goal.GetResult(0, true).GoalInfo;
    }
    
    /// <summary>
    /// Any cell type except None, Item and Empty counts on a directly matched position; for
    /// example, a Rock layer there yields Rock.
    /// </summary>
    public static bool IsAffectedCellMatchable(CellType cellType)
    {
        switch (cellType)
        {
            case CellType.None:
            case CellType.Item:
            case CellType.Empty:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Only these four types count on positions around a match, which is a narrower set than for
    /// affected positions.
    /// </summary>
    public static bool IsRicochetCellMatchable(CellType cellType)
    {
        switch (cellType)
        {
            case CellType.BlackChocolate:
            case CellType.WhiteChocolate:
            case CellType.Rock:
            case CellType.Honey:
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// A null targetPositions is passed to GroupsExtractor as is.
    /// </summary>
    private static CheckMatchesResult MatchingImpact(GameBoardAbstraction gameBoardAbstraction, List<Position> targetPositions = null)
    {
            var effects = GroupsExtractor.GetEffects(gameBoardAbstraction, targetPositions);

            return Aftermath(gameBoardAbstraction, effects);
        }

    private static CheckMatchesResult Aftermath(GameBoardAbstraction gameBoardAbstraction, IEnumerable<IMatchingEffect> initialEffects)
    {
        // The Select is lazy, so each effect's GetEffects runs only as the loop reaches it.
        var localImpacts = initialEffects.Select(e => e.GetEffects(gameBoardAbstraction));

        var result = new CheckMatchesResult();

        foreach (var localImpact in localImpacts)
        {
            // Positions whose cell is missing, or whose current item has IsSecondTime set, are
            // dropped, and repeats within one impact are merged. Repeats across different impacts
            // stay, each in its own group.
            var matchedItems = localImpact.MatchedItems
                .Where(x =>
                {
                    var cell = gameBoardAbstraction.GetCellNew(x, false);
                    return cell != null && !cell.CurrentItem.IsSecondTime;
                })
                .Distinct()
                .ToList();
            
            result.AddMatchedItemsGroup(matchedItems);
            result.RespawnedItems.AddRange(localImpact.RespawnedItems);
            result.ScoreLabels.AddRange(localImpact.ScoreLabels);
        }

        // Respawned items from different impacts can share a cell; only the first one for each
        // column and row is kept.
        result.RespawnedItems = RemoveDuplicates(result.RespawnedItems);

        return result;
    }

    /// <summary>
    /// Keeps the original order and compares each item against those already kept, so the work
    /// grows with the square of the list size. For example, items at (2,3), (4,1), (2,3) leave the
    /// first two.
    /// </summary>
    private static List<ItemInfoState> RemoveDuplicates(List<ItemInfoState> items)
    {
        var ret = new List<ItemInfoState>();
        
        items.ForEach(i =>
        {
            if (!ret.Any(it => it.Col == i.Col && it.Row == i.Row))
            {
                ret.Add(i);
            }
        });
        
        return ret;
    }

    public static IList<ISwapMatchingStrategy> GetSwapMatchingStrategies()
    {
        if (_swapMatchingStrategies == null)
        {
            _swapMatchingStrategies = new List<ISwapMatchingStrategy>();
            
            _swapMatchingStrategies.Add(new UniversalBombWithUniversalBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ColorBombWithColorBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ColorBombWithUniversalBombMatchingStrategy());
            _swapMatchingStrategies.Add(new UniversalBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ColorBombSwapMatchingStrategy());
            _swapMatchingStrategies.Add(new BombWithBombMatchingStrategy());
            _swapMatchingStrategies.Add(new LinearBombWithLinearBombMatchingStrategy());
            _swapMatchingStrategies.Add(new LinearBombWithBombSwapMatchingStrategy());
            _swapMatchingStrategies.Add(new ButterflyUniversalBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ButterflyWithColorBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ButterflyWithLinearBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ButterflyWithBombMatchingStrategy());
            _swapMatchingStrategies.Add(new ButterflyWithButterflyMatchingStrategy());
            
            // SwapMatchingStrategy is added last, after all the bomb and butterfly combinations.
            _swapMatchingStrategies.Add(new SwapMatchingStrategy());
        }

        return _swapMatchingStrategies;
    }

    /// <summary>
    /// Holds the same strategies in the same order as GetSwapMatchingStrategies, but without the
    /// closing SwapMatchingStrategy.
    /// </summary>
    public static IList<ISwapMatchingStrategy> GetBonusSwapMatchingStrategies()
    {
        if (_bonusSwapMatchingStrategies == null)
        {
            _bonusSwapMatchingStrategies = new List<ISwapMatchingStrategy>();
            
            _bonusSwapMatchingStrategies.Add(new UniversalBombWithUniversalBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ColorBombWithColorBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ColorBombWithUniversalBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new UniversalBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ColorBombSwapMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new BombWithBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new LinearBombWithLinearBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new LinearBombWithBombSwapMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ButterflyUniversalBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ButterflyWithColorBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ButterflyWithLinearBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ButterflyWithBombMatchingStrategy());
            _bonusSwapMatchingStrategies.Add(new ButterflyWithButterflyMatchingStrategy());
        }

        return _bonusSwapMatchingStrategies;
    }

    public static IList<IMatchingStrategy> GetMatchingStrategies()
    {
        if (_matchingStrategies == null)
        {
            _matchingStrategies = new List<IMatchingStrategy>();
            
            // List order is the order callers iterate in: larger shapes such as BigTShape come
            // before ThreeInRow.
            _matchingStrategies.Add(new BigTShapeMatchingStrategy());
            _matchingStrategies.Add(new TShapeMatchingStrategy());
            _matchingStrategies.Add(new FiveInRowMatchingStrategy());
            _matchingStrategies.Add(new SquareBombMatchingStrategy());
            _matchingStrategies.Add(new FourInRowMatchingStrategy());
            _matchingStrategies.Add(new PShapeMatchingStrategy());
            _matchingStrategies.Add(new SquareMatchingStrategy());
            _matchingStrategies.Add(new ThreeInRowMatchingStrategy());
        }

        return _matchingStrategies;
    }

    /// <summary>
    /// Recolours every plain item that stands in a line of three or a 2x2 block of one colour with a colour none
    /// of its neighbours has (positions are local to the field), so the starting layout holds no
    /// match. A recoloured item can start no new line, so the passes end.
    /// </summary>
    public void LeaveZeroMatches()
    {
        var board = SingleScript<Board>.Instance;
        var changed = true;
        // Passes repeat until one makes no change, because a recolour alters what its neighbours
        // see in later checks.
        while (changed)
        {
            changed = false;
            // Cell positions are mapped to local coordinates and copied to a list before the pass.
            // The Board is then asked with the global form of each.
            foreach (var position in field.GetLocalCellsPositions().Select(field.PositionToLocal).ToList())
            {
                var item = board.GetItemByPosition(board.PositionToGlobal(position));
                // Empty cells and special items are left as they are; only plain items that stand
                // in a match get recoloured.
                if (item == null || item.SpecialType != SpecialItemType.None || !IsInLineOfThree(position))
                    continue;

                var type = GetItemTypeWillBreakMatch(position);
                // None means every possible type already sits on or around the item, so it is
                // skipped in this pass.
                if (type == ItemType.None)
                    continue;

                item.SetType(SpecialItemType.None, type);
                changed = true;
            }
        }
    }

    private bool IsInLineOfThree(Position position)
    {
        var type = TypeAt(position);
        if (type == ItemType.None)
            return false;
        // run counts same-type items stepping away from the position in one direction. TypeAt
        // gives None off the field, which ends the count because type is not None here. For
        // example, with one colour at columns 3, 4 and 5, checking column 4 gives 1 to the left
        // plus 1 to the right, which makes 2 and finds the line of three.
        Func<int, int, int> run = (dc, dr) =>
        {
            var count = 0;
            for (var p = new Position(position.Col + dc, position.Row + dr); TypeAt(p) == type; p = new Position(p.Col + dc, p.Row + dr))
                count++;
            return count;
        };
        // square tests the 2x2 block whose lowest column and row are (c, r). The four calls below
        // cover every block that contains the position.
        Func<int, int, bool> square = (c, r) => TypeAt(new Position(c, r)) == type && TypeAt(new Position(c + 1, r)) == type
            && TypeAt(new Position(c, r + 1)) == type && TypeAt(new Position(c + 1, r + 1)) == type;
        // A 2x2 block is a match too (SquareMatchingStrategy).
        return run(-1, 0) + run(1, 0) >= 2 || run(0, -1) + run(0, 1) >= 2
            || square(position.Col - 1, position.Row - 1) || square(position.Col - 1, position.Row) || square(position.Col, position.Row - 1) || square(position.Col, position.Row);
    }

    private ItemType TypeAt(Position position)
    {
        // Positions without a field cell read as None, which IsInLineOfThree treats as no item.
        if (field.GetCell(position) == null)
            return ItemType.None;
        return SingleScript<Board>.Instance.GetItemType(SingleScript<Board>.Instance.PositionToGlobal(position));
    }

    private ItemType GetItemTypeWillBreakMatch(Position itemPosition)
    {
        // The item's own type and those of its on-field neighbours are struck from the field's
        // possible types, and one of the rest is picked at random. For example, with possible
        // types A, B, C and D, and an item of type A beside B, A and C, only D is left.
        var positions = new List<Position>() {itemPosition};
        positions.AddRange(SingleScript<Board>.Instance.GetNeighbourPositions(itemPosition).Where(x => field.GetCell(x) != null));

        var itemTypes = field.PossibleItemTypes.ToList();
        foreach (var position in positions)
        {
            var t = SingleScript<Board>.Instance.GetItemType(SingleScript<Board>.Instance.PositionToGlobal(position));
            if (itemTypes.Contains(t))
            {
                itemTypes.Remove(t);
            }
        }

        if (itemTypes.Count == 0)
            return ItemType.None;

        return itemTypes[UnityEngine.Random.Range(0, itemTypes.Count)];
    }
    
    /// <summary>
    /// Runs the extract-and-merge step on the current gameBoard for the given positions.
    /// </summary>
    public CheckMatchesResult CheckExistingMatches(List<Position> targetPositions)
    {
        return MatchingImpact(gameBoard, targetPositions);
    }
}

/*
 * Holds the state of one level: map size, item and cell arrays, goal and score settings, feature
 * flags and optional bottle, bubble, bear and pathway data. Reset only touches pathway portals,
 * while ItemInfoState records one board item and can be cloned field by field.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Models;

public class GameInfoState
{
    public int MapWidth;
    public int MapHeight;
    public LevelOptionsInfo LevelOptionsInfo { get; set; }
    public ItemInfoState[] Map;
    public BearInfo Bears { get; set; }
    public HoneyBearInfo HoneyBears { get; set; }
    public CellInfo[] Cells;
    public bool Spread { get; set; }
    public bool WhiteChocolate { get; set; }
    public bool BlackChocolate { get; set; }
    public bool Chocolate { get; set; }
    public bool AchieveScore { get; set; }
    public BottleInfo BottleInfo { get; set; }
    public BubbleInfo BubbleInfo { get; set; }
    public int BottleGenerateChance { get; set; }
    public PathwaysInfo PathwaysInfo { get; set; }
    public List<Position> CameraPositions { get; set; }
    public GoalInfo.GoalType GoalType { get; set; }
    public int TargetScore { get; set; }
    public ValidationResult validationResult { get; set; }

    /// <summary>
    /// Does nothing when the level has no pathway data; otherwise the lambda passed to Do resets a
    /// portal and, if it is linked, its partner portal too.
    /// </summary>
    public void Reset()
    {
        if (PathwaysInfo != null && PathwaysInfo.PathwayPortals != null)
            PathwaysInfo.PathwayPortals.Do(a =>
                                               {
                                                   a.Reset();
                                                   if (a.OtherPathwayPortal != null)
                                                       a.OtherPathwayPortal.Reset();
                                               });
    }
}

public class ItemInfoState
{
    public ItemInfoState()
    {
    }

    /// <summary>
    /// Copies every field of the source; SpecialItemTypeParam is an object, so the copy shares the
    /// same referenced value rather than a duplicate.
    /// </summary>
    public ItemInfoState(ItemInfoState state)
    {
        Row = state.Row;
        Col = state.Col;
        Type = state.Type;
        SpecialType = state.SpecialType;
        ReadyForAction = state.ReadyForAction;
        SecondTime = state.SecondTime;
        BigBoom = state.BigBoom;
        SpecialItemTypeParam = state.SpecialItemTypeParam;
    }

    public int Row { get; set; }
    public int Col { get; set; }
    public ItemType Type { get; set; }
    public SpecialItemType SpecialType { get; set; }
    public bool ReadyForAction;
    public bool SecondTime;
    public bool BigBoom;
    public object SpecialItemTypeParam;
}

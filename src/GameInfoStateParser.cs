using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Models;
using UnityEngine;

/// <summary>
/// Reads the level texts in the format the level designer writes (LDField, LDCell): the level and
/// pathway grids one line per row, top row first, each cell between "|" separators; the options as
/// "Key:value" lines; the goal as its name on the first line, then "Key:value" lines (Score: the
/// last line is the target). Positions in the texts are written "col.row", joined by ",".
/// </summary>
public static class GameInfoStateParser
{
    private const int DEFAULT_TICKS_FOR_TIMER_BOMB = 8;

    public static GameInfoState Parse(LevelModel levelModel)
    {
        var state = ParseLevel(levelModel.Level);
        state.PathwaysInfo = ParsePathways(levelModel.Pathways, state.MapHeight, state.MapWidth);
        state.LevelOptionsInfo = new LevelOptionsInfo(levelModel.Options);
        // The colours in play are the first ItemTypesCount members of ItemType (None is last).
        state.LevelOptionsInfo.ItemTypes.AddRange(Enumerable.Range(0, state.LevelOptionsInfo.ItemTypesExpectedCount)
            .Select(i => (ItemType)i).Where(t => t != ItemType.None));
        ParseGoal(state, levelModel.Goal);
        return state;
    }

    /// <summary>
    /// Size, cells, items and camera corners. A cell is its layer letters, then ":" and the item
    /// text: a colour letter (R B G Y P O S, "?" for a random one), then an optional special
    /// letter; a timer bomb "%" may be followed by its ticks. An empty cell has no CellInfo.
    /// </summary>
    public static GameInfoState ParseLevel(string description)
    {
        var state = new GameInfoState { CameraPositions = new List<Position>() };
        var lines = GetLines(description);
        if (lines.Count > 0 && !lines[0].StartsWith("|"))
        {
            state.CameraPositions = ParsePositions(lines[0]);
            lines.RemoveAt(0);
        }

        var rows = lines.Select(SplitRow).ToList();
        state.MapHeight = rows.Count;
        state.MapWidth = rows.Count == 0 ? 0 : Enumerable.Max(rows, r => r.Length);

        var cells = new List<CellInfo>();
        var items = new List<ItemInfoState>();
        for (var line = 0; line < rows.Count; line++)
        {
            var row = rows.Count - 1 - line;
            for (var col = 0; col < rows[line].Length; col++)
            {
                var text = rows[line][col];
                if (text.Length == 0)
                {
                    continue;
                }

                var separator = text.IndexOf(':');
                var cellType = separator < 0 ? text : text.Substring(0, separator);
                cells.Add(new CellInfo { Col = col, Row = row, Type = cellType });

                // The layers without "I" hold no item.
                if (cellType.Contains("I"))
                {
                    items.Add(ParseItem(col, row, separator < 0 ? string.Empty : text.Substring(separator + 1)));
                }
            }
        }

        state.Cells = cells.ToArray();
        state.Map = items.ToArray();
        return state;
    }

    private static ItemInfoState ParseItem(int col, int row, string text)
    {
        var item = new ItemInfoState { Col = col, Row = row, Type = ItemType.None, SpecialType = SpecialItemType.None };
        if (text.Length > 0)
        {
            item.Type = text[0].FromAbbreviationToItemType() ?? ItemType.None;
        }
        if (text.Length > 1)
        {
            item.SpecialType = text[1].FromAbbreviationToSpecialItemType() ?? SpecialItemType.None;
            if (item.SpecialType == SpecialItemType.TimerBomb)
            {
                item.SpecialItemTypeParam = text.Length > 2 ? int.Parse(text.Substring(2)) : DEFAULT_TICKS_FOR_TIMER_BOMB;
            }
        }
        return item;
    }

    /// <summary>
    /// A cell is a direction (V down, ^ up, &lt; left, &gt; right), then "*" for a generator ("*-"
    /// when disabled; special ones add ":QG:" or ":RG:", the bonus chance, ":" and two-letter item
    /// codes), then a portal ":PI{n}" or ":PO{n}". An empty cell has no pathway point.
    /// </summary>
    public static PathwaysInfo ParsePathways(string description, int rowsCount, int columnsCount)
    {
        var rows = GetLines(description).Select(SplitRow).ToList();
        Func<int, int, string> textAt = (col, row) =>
        {
            var line = rowsCount - 1 - row;
            return line < rows.Count && col < rows[line].Length ? rows[line][col] : string.Empty;
        };

        var noPathPoints = new List<Position>();
        for (var row = 0; row < rowsCount; row++)
            for (var col = 0; col < columnsCount; col++)
                if (textAt(col, row).Length == 0)
                    noPathPoints.Add(new Position(col, row));

        var info = new PathwaysInfo(rowsCount, columnsCount, noPathPoints);
        for (var row = 0; row < rowsCount; row++)
        {
            for (var col = 0; col < columnsCount; col++)
            {
                var text = textAt(col, row);
                if (text.Length == 0)
                {
                    continue;
                }

                Direction? direction = ParseDirection(text[0]);
                var rest = direction == null ? text : text.Substring(1);
                var position = new Position(col, row);
                GeneratorInfo generator = null;
                if (rest.StartsWith("*"))
                {
                    generator = new GeneratorInfo
                    {
                        GeneratorType = GeneratorType.Default,
                        GeneratorEnabled = !rest.StartsWith("*-"),
                        SpecialItemTypes = new SpecialItemType[0],
                        GeneratePosition = position,
                        // New items start one step before the cell, against the fall.
                        StartPositionForItems = position.IdentityMove(direction.Invert())
                    };
                    info.GeneratorInfos.Add(generator);
                }

                var tokens = rest.Split(':');
                PathwayPortalType? portalType = null;
                var portalNumber = 0;
                for (var i = 1; i < tokens.Length; i++)
                {
                    if (generator != null && (tokens[i] == "QG" || tokens[i] == "RG") && i + 2 < tokens.Length)
                    {
                        generator.GeneratorType = tokens[i] == "QG" ? GeneratorType.Queue : GeneratorType.Random;
                        generator.GenerateBonusChancePercents = int.Parse(tokens[i + 1]);
                        var codes = tokens[i + 2];
                        generator.SpecialItemTypes = Enumerable.Range(0, codes.Length / 2)
                            .Select(k => codes.Substring(k * 2, 2).FromGeneratorAbbreviationToSpecialItemType()).ToArray();
                        i += 2;
                    }
                    else if (tokens[i].StartsWith("PI") || tokens[i].StartsWith("PO"))
                    {
                        portalType = tokens[i].StartsWith("PI") ? PathwayPortalType.In : PathwayPortalType.Out;
                        portalNumber = int.Parse(tokens[i].Substring(2));
                    }
                }

                if (portalType != null)
                {
                    info.CreatePathwayPortal(col, row, generator != null, direction, portalType.Value, portalNumber);
                }
                else
                {
                    info.InitPathwayPoint(col, row, generator != null, direction);
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Sets the goal kind and its data from the goal text. Chocolate becomes Black, White or mixed
    /// by the chocolate layers the level holds, so the level must be parsed first.
    /// </summary>
    public static void ParseGoal(GameInfoState state, string description)
    {
        var lines = GetLines(description);
        var name = lines.Count == 0 ? string.Empty : lines[0];
        var values = new Dictionary<string, string>();
        foreach (var line in lines.Skip(1).Where(l => l.Contains(":")))
        {
            values[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
        }
        Func<string, List<Position>> positions = key => values.ContainsKey(key) ? ParsePositions(values[key]) : new List<Position>();
        Func<string, float> number = key => values.ContainsKey(key) ? float.Parse(values[key], System.Globalization.CultureInfo.InvariantCulture) : 0;

        state.GoalType = GoalInfo.GoalType.Empty;
        switch (name)
        {
            case "Score":
                state.GoalType = GoalInfo.GoalType.Score;
                state.AchieveScore = true;
                state.TargetScore = int.Parse(lines[lines.Count - 1]);
                break;
            case "Bear":
                state.GoalType = GoalInfo.GoalType.Bear;
                // Sizes before Positions: setting Positions computes the arrangements.
                state.Bears = new BearInfo { Sizes = values.ContainsKey("Sizes") ? values["Sizes"].Split(',').Select(int.Parse).ToArray() : new int[0] };
                state.Bears.Positions = positions("Positions");
                break;
            case "HoneyBear":
                state.GoalType = GoalInfo.GoalType.HoneyBear;
                state.HoneyBears = new HoneyBearInfo { Positions = positions("Positions") };
                break;
            case "Bottle":
                state.GoalType = GoalInfo.GoalType.Bottle;
                state.BottleInfo = new BottleInfo
                {
                    StartCount = (int)number("StartCount"), TargetCount = (int)number("TargetCount"),
                    MinPercent = number("MinPercent"), MaxPercent = number("MaxPercent"), Positions = positions("Positions")
                };
                break;
            case "Bubble":
                state.GoalType = GoalInfo.GoalType.Bubble;
                state.BubbleInfo = new BubbleInfo
                {
                    BottlesStartCount = (int)number("BottlesStartCount"), BottlesMinPercent = number("BottlesMinPercent"),
                    BottlesMaxPercent = number("BottlesMaxPercent"), CameraFollowerType = (int)number("CameraFollowerType"),
                    Positions = positions("Positions"), BottlePositions = positions("BottlePositions"), Strings = positions("Strings")
                };
                break;
            case "Spread":
                state.GoalType = GoalInfo.GoalType.Spread;
                state.Spread = true;
                break;
            case "Chocolate":
                var black = state.Cells.Any(c => c.Type.Contains("B"));
                var white = state.Cells.Any(c => c.Type.Contains("W"));
                state.Chocolate = black && white;
                state.BlackChocolate = black && !white;
                state.WhiteChocolate = !black;
                state.GoalType = state.Chocolate ? GoalInfo.GoalType.Chocolate
                    : black ? GoalInfo.GoalType.BlackChocolate : GoalInfo.GoalType.WhiteChocolate;
                break;
        }
    }

    private static List<string> GetLines(string text)
    {
        return (text ?? string.Empty).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
    }

    /// <summary>
    /// "|a|b||" gives "a", "b", "": the text between the first and the last "|".
    /// </summary>
    private static string[] SplitRow(string line)
    {
        return line.Length <= 1 ? new string[0] : line.Substring(1, line.Length - 2).Split('|');
    }

    private static List<Position> ParsePositions(string text)
    {
        return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Trim().Split('.'))
            .Select(p => new Position(int.Parse(p[0]), int.Parse(p[1])))
            .ToList();
    }

    private static Direction? ParseDirection(char c)
    {
        switch (c)
        {
            case 'V': return Direction.Down;
            case '^': return Direction.Up;
            case '<': return Direction.Left;
            case '>': return Direction.Right;
        }
        return null;
    }
}

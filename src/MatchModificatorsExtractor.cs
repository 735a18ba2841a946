/*
 * Collects the match modificators a set of cells carries. SpreaderMatchModificator is the only
 * kind produced.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.Cells;
using Object = System.Object;
using UnityEngine;
using Assets.Scripts.Gameplay;

public static class MatchModificatorsExtractor
{
    public static IEnumerable<IMatchModificator> Extract(IEnumerable<Cell> cells)
    {
        // DistinctBy keeps the first modificator of each type, so many spreader cells still yield
        // a single spreader.
        return cells.SelectMany(x => Extract(x)).DistinctBy(x => x.GetMatchModificatorType);
    }

    public static IEnumerable<IMatchModificator> Extract(Cell cell)
    {
        var spreaderMatchModificator = new SpreaderMatchModificator();
        if (spreaderMatchModificator.Extract(cell))
        {
            yield return spreaderMatchModificator;
        }
    }

    /// <summary>
    /// Answers only for the spreader kind, without checking for a spreader layer.
    /// </summary>
    public static bool CanExtract(Cell cell)
    {
        var spreaderMatchModificator = new SpreaderMatchModificator();
        return spreaderMatchModificator.CanExtract(cell);
    }
}

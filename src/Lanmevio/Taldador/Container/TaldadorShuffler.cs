/*
 * Recolours the board items the shuffler may change so that at least one move figure becomes a
 * ready move, meaning every cell but its last shares one colour. DoShuffle tries the given
 * strategy first. It then falls back to the usual strategy, and finally to CheaterShuffle, which
 * recolours a few items so that one colour is common enough. BuildTable places one figure on an
 * emptied ShufflingTable copy, then FillTableFromStack backtracks through the remaining colours in
 * row-major cell order, checking the strategy after each placement. Both share one static start
 * time and give up after 400 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;


namespace Lanmevio.Taldador.Container
{
    public class Shuffler
    {
        /// <summary>
        /// Start of the current BuildTable call. It is reset there and also read by
        /// FillTableFromStack, so one 400 ms budget covers a whole build, including every fill
        /// attempt inside it.
        /// </summary>
        private static DateTime startedBuilding = DateTime.UtcNow;

        /// <summary>
        /// Comparing runtime types picks the usual-strategy path, where a failed Shuffle goes
        /// straight to CheaterShuffle. Any other strategy gets one more Shuffle with the usual
        /// strategy, then CheaterShuffle with it. The result is null if every attempt fails.
        /// </summary>
        public static List<WobblyItem> DoShuffle(List<WobblyItem> list, IShufflingStrategy strategy)
        {
            if (strategy.GetType() == UsualShufflingStrategy.Instance.GetType())
            {
                return Shuffle(list, strategy) ?? CheaterShuffle(list, strategy);
            }
            var shuffle = Shuffle(list, strategy);
            if (shuffle == null)
            {
                Debug.LogError("Can't perform special shuffling!");
                return Shuffle(list, UsualShufflingStrategy.Instance) ?? CheaterShuffle(list, UsualShufflingStrategy.Instance);
            }
            return shuffle;
        }

        private static List<WobblyItem> Shuffle(List<WobblyItem> list, IShufflingStrategy strategy)
        {
            var colourCounts = GetColourCounts(list);
            // Returns null when no changeable colour has more than two items, and also when there
            // are none at all, because All is true on an empty set. DoShuffle then turns to
            // CheaterShuffle, which raises the top colour to at least three.
            if (colourCounts.All(col => col.Value <= 2))
            {
                return null;
            }
            return BuildTable(new ShufflingTable(list, strategy), colourCounts);
        }

        /// <summary>
        /// Recolours single items toward the most common colour so that it has at least three, then
        /// builds. If that fails, it also converts one item of the rarest colour and builds once
        /// more. Replace changes both the table map and colourCounts in place.
        /// </summary>
        public static List<WobblyItem> CheaterShuffle(List<WobblyItem> list, IShufflingStrategy strategy)
        {
            Debug.Log("Cheater shuffle!");
            var table = new ShufflingTable(list, strategy);
            if (!table.HasAnyMoveFigure())
            {
                return null;
            }
            var colourCounts = GetColourCounts(list);
            var colours = new List<ItemType>(colourCounts.Keys);
            // The sort is descending by count, so c1 is the most frequent colour and Last() the
            // rarest. List.Sort is not stable, so ties come out in no fixed order.
            colours.Sort(new MyColourComparer(colourCounts));

            var c1 = colours.ElementAt(0);
            var c2 = colours.ElementAt(1);

            // Example: a top count of 1 means every colour has one item. Two Replace calls turn
            // one c2 item and one c3 item into c1, giving c1 a count of three. Because Replace
            // updates colourCounts, the next check then sees 3 and is skipped.
            if (colourCounts[c1] == 1)
            {
                var c3 = colours.ElementAt(2);
                table.Replace(c2, c1, colourCounts);
                table.Replace(c3, c1, colourCounts);
            }

            // Example: with counts R 2, G 2, B 1 and R sorted first, one G item becomes R, leaving
            // R at 3 and G at 1.
            if (colourCounts[c1] == 2)
            {
                table.Replace(c2, c1, colourCounts);
            }
            var shuffle = BuildTable(table, colourCounts);
            if (shuffle == null)
            {
                // The second attempt also converts one item of the rarest colour, adding one more
                // c1 item before rebuilding.
                var c4 = colours.Last();
                table.Replace(c4, c1, colourCounts);
                shuffle = BuildTable(table, colourCounts);
            }
            return shuffle;
        }

        /// <summary>
        /// Counts only the items the shuffler may change, keyed by type. Fixed items are left out,
        /// so every colour present starts with a count of at least one.
        /// </summary>
        private static Dictionary<ItemType, int> GetColourCounts(List<WobblyItem> list)
        {
            return list.Where(x => x.CanBeChangedByShuffler).GroupBy(c => c.ItemType, c => 1, (colour, elements) => new { colour, count = elements.Sum() }).ToDictionary(p => p.colour, p => p.count);
        }

        /// <summary>
        /// A move exists when a figure's first cell is coloured and every cell except the last has
        /// that same colour; the last cell's colour is ignored. Cells that are not on the board
        /// read as None.
        /// </summary>
        private static bool IsTherePossibleMove(IEnumerable<Position[]> moveFigures, ShufflingTable table)
        {
            foreach (var moveFigure in moveFigures)
            {
                var col1 = table.ColourAt(moveFigure[0]);
                if (col1 == ItemType.None)
                {
                    continue;
                }
                if (moveFigure.Take(moveFigure.Count() - 1).All(p => table.ColourAt(p) == col1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Milliseconds allowed per BuildTable call, measured from startedBuilding.
        /// </summary>
        private const int TimeOut = 400;

        private static List<WobblyItem> BuildTable(ShufflingTable table, IDictionary<ItemType, int> colourCounts)
        {
            // Resetting here gives each build its own budget, including the second BuildTable call
            // in CheaterShuffle.
            startedBuilding = DateTime.UtcNow;
            // This is a lazy iterator, so each later enumeration rescans the board.
            var moveFigures = table.GetAllMoveFigures();
            // If the current colouring already holds a move, that colouring is returned unchanged.
            if (IsTherePossibleMove(moveFigures, table))
            {
                return table.GetFinalList();
            }
            if (moveFigures.Any() == false)
            {
                Debug.Log("No figures!");
                return null;
            }
            var colours = new List<ItemType>(colourCounts.Keys);
            // For each figure, the most plentiful colours are tried first.
            colours.Sort(new MyColourComparer(colourCounts));
            foreach (var moveFigure in moveFigures)
            {
                ItemType matchedCol;
                foreach (var col in colours)
                {
                    matchedCol = col;
                    var newTable = table.ConstructEmptyTable();
                    var pointsToPut = moveFigure.Take(moveFigure.Count() - 1);
                    // Fixed items keep their colour in an empty table, so a figure cell that holds
                    // a different fixed colour rules this colour out.
                    if (pointsToPut.Select(position => newTable.ColourAt(position)).Any(color => color != ItemType.None && color != matchedCol))
                    {
                        continue;
                    }
                    // Enough items must be left to fill the figure's cells, after counting those
                    // already fixed in this colour. Example: a four-cell figure needs three
                    // matching cells, so a colour with count 2 and no fixed match fails, since 2 +
                    // 0 < 3.
                    if (colourCounts[matchedCol] + pointsToPut.Count(position => newTable.ColourAt(position) == matchedCol) < moveFigure.Count() - 1)
                    {
                        continue;
                    }
                    // col2 goes on the figure's last cell and must differ from matchedCol. Colours
                    // whose count has dropped to zero through Replace are skipped.
                    foreach (var col2 in colours.Where(x => colourCounts[x] >= 1 && x != matchedCol))
                    {
                        var timeSpan = DateTime.UtcNow - startedBuilding;
                        if (timeSpan.TotalMilliseconds >= TimeOut)
                        {
                            Debug.LogError("BuildTable: Shuffle time out!");
                            return null;
                        }
                        // Each attempt works on its own copy of the counts and a freshly emptied
                        // table, so a failed attempt leaves nothing behind.
                        var counts = new Dictionary<ItemType, int>(colourCounts);
                        newTable = table.ConstructEmptyTable();
                        // the last point already has another colour => skip
                        var point = newTable.ColourAt(moveFigure.Last());
                        if (point != ItemType.None && point != col2)
                        {
                            continue;
                        }
                        var figurePlaced = true;
                        // Only cells not already holding matchedCol use up an item from counts.
                        // Each placement must pass the strategy's point check.
                        for (var i = 0; i < moveFigure.Count() - 1; i++)
                        {
                            if (newTable.ColourAt(moveFigure[i]) != matchedCol)
                            {
                                newTable.AddCrystal(moveFigure[i], matchedCol);
                                if (newTable.CheckConditionsWithPoint(moveFigure[i]) == false)
                                {
                                    figurePlaced = false;
                                    break;
                                }
                                counts[matchedCol]--;
                            }
                        }
                        if (!figurePlaced)
                        {
                            continue;
                        }
                        if (newTable.ColourAt(moveFigure.Last()) != col2)
                        {
                            newTable.AddCrystal(moveFigure.Last(), col2);
                            if (newTable.CheckConditionsWithPoint(moveFigure.Last()) == false)
                            {
                                continue;
                            }
                            counts[col2]--;
                        }
                        // The strategy turns the leftover counts into the order in which colours
                        // will be placed. The first complete fill is returned.
                        var colourStack = newTable.strategy.BuildColourStack(counts, matchedCol);
                        var list = FillTableFromStack(newTable, colourStack);
                        if (list != null)
                        {
                            return list;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search that takes colours from colourStack and puts each on the next free
        /// changeable cell in row-major order that passes the strategy check. When a colour fits
        /// nowhere, it undoes earlier placements. It returns the final list once the stack is
        /// empty, or null on timeout or when nothing is left to undo.
        /// </summary>
        private static List<WobblyItem> FillTableFromStack(ShufflingTable newTable, Stack<ItemType> colourStack)
        {
            // undo moves
            var wobbleItemStack = new Stack<WobblyItem>();
            // For each colour, the positions placed so far in this fill, with the newest on top.
            var colourItemsDict = new Dictionary<ItemType, Stack<Position>>();
            foreach (var itemType in colourStack)
            {
                if (colourItemsDict.ContainsKey(itemType))
                {
                    continue;
                }
                colourItemsDict.Add(itemType, new Stack<Position>());
            }

            // Null means there is no resume point. After a backtrack it holds the cell just
            // cleared, so the search for that colour continues past it.
            Position point = null;
            while (true)
            {
                var timeSpan = DateTime.UtcNow - startedBuilding;
                if (timeSpan.TotalMilliseconds >= TimeOut)
                {
                    return null;
                }
                if (colourStack.Count == 0)
                {
                    var finalList = newTable.GetFinalList();
                    return finalList;
                }
                var colourForNextInsert = colourStack.Peek();
                var foundPoint = true;
                var first = false;
                // After a backtrack, the loop clears the undone cell again and skips past it.
                // Otherwise a colour with earlier placements starts after its latest one. Items of
                // one colour are therefore placed only in increasing scan order, and equal
                // arrangements are not tried twice.
                if (point != null)
                {
                    first = true;
                }
                else if (colourItemsDict[colourForNextInsert].Any())
                {
                    point = colourItemsDict[colourForNextInsert].Peek();
                }
                // The first pass leaves a same-colour start cell in place. Later passes clear the
                // cell that failed the check before moving to the next free one.
                do
                {
                    if (first)
                    {
                        newTable.RemoveCrystal(point);
                    }
                    else
                    {
                        first = true;
                    }
                    point = newTable.GetFreePointAfter(point);
                    if (point == null)
                    {
                        foundPoint = false;
                        break;
                    }
                    newTable.AddCrystal(point, colourForNextInsert);
                } while (newTable.CheckConditionsWithPoint(point) == false);
                // The placement is recorded so it can be undone, and point is cleared so the next
                // colour picks its own start.
                if (foundPoint)
                {
                    wobbleItemStack.Push(new WobblyItem { Position = point.Copy(), ItemType = colourForNextInsert });
                    colourItemsDict[colourForNextInsert].Push(point.Copy());
                    colourStack.Pop();
                    point = null;
                }
                else
                {
                    // undo a few moves
                    var c = colourStack.All(col => col == colourStack.Peek());
                    // backtrack till last item in the colour stack has different type
                    do
                    {
                        // With nothing left to undo, no arrangement fits the remaining colours.
                        if (wobbleItemStack.Count == 0)
                        {
                            // build is impossible
                            return null;
                        }
                        // c is true when every remaining colour equals the one that failed.
                        // Undoing a single placement of that same colour would only move an
                        // equivalent item, so unwinding goes on until it has undone a placement
                        // whose colour differs from the one above it on the stack.
                        var pop = wobbleItemStack.Pop();
                        colourItemsDict[pop.ItemType].Pop();
                        if (colourStack.Peek() != pop.ItemType)
                        {
                            c = false;
                        }
                        // The undone colour goes back on top of the stack, and point resumes its
                        // search past the cleared cell.
                        colourStack.Push(pop.ItemType);
                        point = pop.Position.Copy();
                        newTable.RemoveCrystal(point);
                    } while (c);
                }
            }
        }
    }

    /// <summary>
    /// Orders colours by descending count in the given map, and both colours must be keys there.
    /// Example: with R 5 and G 3, Compare(R, G) = 3 - 5 = -2, so R sorts first.
    /// </summary>
    internal class MyColourComparer : IComparer<ItemType>
    {
        private readonly IDictionary<ItemType, int> _colMap;

        public MyColourComparer(IDictionary<ItemType, int> colMap)
        {
            _colMap = colMap;
        }

        public int Compare(ItemType c1, ItemType c2)
        {
            return _colMap[c2] - _colMap[c1];
        }
    }

    /// <summary>
    /// Working grid for one shuffle on a fixed 9 by 9 index space addressed as [col, row].
    /// cachedTable keeps the original items, _theMap the colours being tried, positionExists which
    /// cells are on the board, and positionList those cells in row-major order.
    /// </summary>
    public class ShufflingTable
    {
        public const int MAXCOLS = 9;
        public const int MAXROWS = 9;
        private readonly WobblyItem[,] cachedTable;
        private ItemType[,] _theMap;
        private readonly List<Position> positionList;
        private readonly bool[,] positionExists;
        public readonly IShufflingStrategy strategy;

        public ShufflingTable(List<WobblyItem> list, IShufflingStrategy strategy)
        {
            this.strategy = strategy;
            cachedTable = new WobblyItem[MAXCOLS, MAXROWS];
            _theMap = new ItemType[MAXCOLS, MAXROWS];
            positionList = new List<Position>();
            positionExists = new bool[MAXCOLS, MAXROWS];
            foreach (var wItem in list)
            {
                _theMap[wItem.Position.Col, wItem.Position.Row] = wItem.ItemType;
                positionList.Add(wItem.Position);
                positionExists[wItem.Position.Col, wItem.Position.Row] = true;
                cachedTable[wItem.Position.Col, wItem.Position.Row] = wItem;
            }
            positionList.Sort(ComparePoints);
        }

        /// <summary>
        /// Tables built here share the layout arrays and list of their source by reference; only
        /// _theMap gets a new array.
        /// </summary>
        private ShufflingTable(List<Position> posList, bool[,] posExists, WobblyItem[,] cached, IShufflingStrategy strat)
        {
            positionList = posList;
            positionExists = posExists;
            cachedTable = cached;
            strategy = strat;
        }

        /// <summary>
        /// Changeable cells become None and fixed items keep their colour, so each BuildTable
        /// attempt starts from the same base.
        /// </summary>
        public ShufflingTable ConstructEmptyTable()
        {
            var newTable = new ShufflingTable(positionList, positionExists, cachedTable, strategy)
            {
                _theMap = new ItemType[MAXCOLS, MAXROWS]
            };
            foreach (var pos in positionList)
            {
                var wItem = GetWobblyItem(pos);
                if (wItem.CanBeChangedByShuffler)
                {
                    newTable._theMap[pos.Col, pos.Row] = ItemType.None;
                }
                else
                {
                    newTable._theMap[pos.Col, pos.Row] = wItem.ItemType;
                }
            }
            return newTable;
        }

        private WobblyItem GetWobblyItem(Position p)
        {
            return cachedTable[p.Col, p.Row];
        }

        private WobblyItem GetWobblyItemWithOffset(Position sourcePosition, Position offset)
        {
            return GetWobblyItem(sourcePosition + offset);
        }

        /// <summary>
        /// Sorts by row first, then column, so positionList and GetFinalList follow the same
        /// row-major order that GetFreePointAfter scans.
        /// </summary>
        private static int ComparePoints(Position p1, Position p2)
        {
            if (p1.Row != p2.Row)
            {
                return p1.Row - p2.Row;
            }
            return p1.Col - p2.Col;
        }

        /// <summary>
        /// Emits one new item per board cell, in row-major order, carrying its current colour and a
        /// position converted through Board.Instance.PositionToGlobal.
        /// </summary>
        public List<WobblyItem> GetFinalList()
        {
            var result = new List<WobblyItem>();
            foreach (var pos in positionList)
            {
                var wItem = new WobblyItem
                {
                    Position = Board.Instance.PositionToGlobal(pos),
                    ItemType = _theMap[pos.Col, pos.Row]
                };
                result.Add(wItem);
            }
            return result;
        }

        public bool Has(int col, int row)
        {
            return col >= 0 && row >= 0 && col < MAXCOLS && row < MAXROWS && positionExists[col, row];
        }

        /// <summary>
        /// A pattern fits at p0 when every offset cell lies on the board and the items at its from
        /// and to cells can be moved.
        /// </summary>
        public bool MatchPattern(FigurePattern pattern, Position p0)
        {
            if (pattern.AllPositions.All(x => MapHasPositionWithOffset(p0, x)) == false)
            {
                return false;
            }
            // not mutable figures should not be covered like homeworld
            if (GetWobblyItemWithOffset(p0, pattern.FromPosition).CanBeMoved == false)
            {
                return false;
            }
            if (GetWobblyItemWithOffset(p0, pattern.ToPosition).CanBeMoved == false)
            {
                return false;
            }
            return true;
        }

        private bool MapHasPositionWithOffset(Position sourcePosition, Position offset)
        {
            var newCol = sourcePosition.Col + offset.Col;
            var newRow = sourcePosition.Row + offset.Row;
            return newCol >= 0 && newRow >= 0 && newCol < MAXCOLS && newRow < MAXROWS && positionExists[newCol, newRow];
        }

        public IEnumerable<Position[]> GetAllMoveFigures()
        {
            // Every placement of every figure that fits the board; fixed pieces inside a figure
            // keep their colour (BuildTable skips colours that clash with them).
            foreach (var p in positionList)
            {
                var rstrategy = strategy.FiguresCanBePut();
                foreach (var fp in rstrategy.Where(fp => MatchPattern(fp, p)))
                {
                    yield return fp.AllPositions.Select(x => x + p).ToArray();
                }
            }
        }

        /// <summary>
        /// Runs the same test as checking whether GetAllMoveFigures yields anything, without
        /// building the position arrays.
        /// </summary>
        public bool HasAnyMoveFigure()
        {
            return positionList.Any(p => strategy.FiguresCanBePut().Any(fp => MatchPattern(fp, p)));
        }

        public void AddCrystal(Position p, ItemType colour)
        {
            _theMap[p.Col, p.Row] = colour;
        }

        /// <summary>
        /// Accepts null and does nothing, so callers can pass a point that was never set.
        /// </summary>
        public void RemoveCrystal(Position p)
        {
            if (p == null)
            {
                return;
            }
            _theMap[p.Col, p.Row] = ItemType.None;
        }

        // returns the point after p0. If p0 == null inits seeking from top left corner
        public Position GetFreePointAfter(Position p0)
        {
            int c, r;
            if (p0 == null)
            {
                c = 0;
                r = 0;
            }
            else
            {
                c = p0.Col + 1;
                r = p0.Row;
            }
            // Scans row by row from the cell right of p0, wrapping to column 0 of the next row.
            // Example: for p0 at (8, 2) the column starts at 9, which ends the inner loop at once,
            // so the scan resumes at (0, 3). Only cells that are on the board, changeable and
            // still empty qualify.
            for (; r < MAXROWS; r++)
            {
                for (; c < MAXCOLS; c++)
                {
                    if (positionExists[c, r] && cachedTable[c, r].CanBeChangedByShuffler && _theMap[c, r] == ItemType.None)
                    {
                        return new Position(c, r);
                    }
                }
                c = 0;
            }
            return null;
        }

        public bool CheckConditionsWithPoint(Position p)
        {
            return strategy.CheckPoint(p, this);
        }

        /// <summary>
        /// Unlike Has, neither overload checks bounds, so positions must lie within the 9 by 9
        /// grid. Cells that are not on the board read as None.
        /// </summary>
        public ItemType ColourAt(Position p)
        {
            if (positionExists[p.Col, p.Row])
            {
                return _theMap[p.Col, p.Row];
            }
            return ItemType.None;
        }

        public ItemType ColourAt(int c, int r)
        {
            if (positionExists[c, r])
            {
                return _theMap[c, r];
            }
            return ItemType.None;
        }

        /// <summary>
        /// Recolours only the first cell in row-major order that holds colourToRemove, and moves
        /// one count from that colour to colourToAdd. If no cell has that colour, nothing changes.
        /// When a cell is found, both colours must be keys in colourCounts.
        /// </summary>
        public void Replace(ItemType colourToRemove, ItemType colourToAdd, Dictionary<ItemType, int> colourCounts)
        {
            foreach (var pos in positionList)
            {
                if (_theMap[pos.Col, pos.Row] == colourToRemove)
                {
                    _theMap[pos.Col, pos.Row] = colourToAdd;
                    colourCounts[colourToRemove]--;
                    colourCounts[colourToAdd]++;
                    return;
                }
            }
        }
    }
}

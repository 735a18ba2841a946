/*
 * Searches for a random placement of non-overlapping rectangular blocks, one for each requested
 * size, inside the cells of a boolean area map. FindArrangements runs an iterative backtracking
 * search. For the current size it asks FindBears for every block that fits in the remaining cells
 * and drops blocks already tried at that depth. It then picks one at random and subtracts it from
 * the map, or steps back one depth when nothing is left. FindBears builds candidates by walking
 * fixed step sequences from each cell through GroupWalker, and CompareArea decides whether two
 * candidates cover the same cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class AreaFinder
    {
        /// <summary>
        /// Past this count the search logs an error once, but the loop keeps running.
        /// </summary>
        private const int FIND_TRIES_LIMIT = 1000;

        public List<Area<bool>> FindArrangements(int[] sizes, Area<bool> map)
        {
            List<Area<bool>> arr = new List<Area<bool>>();

            List<int> currentSizes = sizes.ToList();

            // Sorting descending places the largest blocks first; e.g. {1, 3, 2} becomes {3, 2,
            // 1}.
            currentSizes.Sort();
            currentSizes.Reverse();

            // usedAreas[i] holds the candidates already tried at depth i, so a retry at that depth
            // does not pick the same cells again.
            List<List<Area<bool>>> usedAreas = new List<List<Area<bool>>>();

            for (int i = 0; i < currentSizes.Count; i++)
            {
                usedAreas.Add(new List<Area<bool>>());
            }

            // currentIndex is the search depth and matches arr.Count; map holds the cells still
            // free at that depth.
            int currentIndex = 0;
            int tries = 0;
            bool debugLogWasCalled = false;

            while (arr.Count != currentSizes.Count)
            {
                tries++;
                if (tries > FIND_TRIES_LIMIT && !debugLogWasCalled)
                {
                    debugLogWasCalled = true;
                    Debug.LogError("Too many tries place bears at " + PlayerProfile.CurrentLevel() + " level FIX IT AS SOON AS POSSIBLE!!!");
                }
                int size = currentSizes[currentIndex];
                
                // Candidates are rebuilt on every iteration from the cells currently left in map.
                var positions = map.Cells.Keys.ToList();
                var bears = FindBears(positions, size);
                bears.RemoveAll(x => usedAreas[currentIndex].Any(y => CompareArea(y, x)));
                
                if (bears.Count == 0)
                {
                    // Every option for the first, largest block has been used up, so no
                    // arrangement exists.
                    if (currentIndex == 0)
                    {
                        return null;
                    }
                    else
                    {
                        // Tried-lists at this depth and deeper are cleared because they only
                        // applied under the placement being undone.
                        for (int i = currentIndex; i < usedAreas.Count; i++)
                        {
                            usedAreas[i].Clear();
                        }

                        currentIndex--;

                        Area<bool> poppedArea = arr[currentIndex];
                        // The last placed block is passed back through map.Contact, the
                        // counterpart of the Substract call made when it was placed.
                        map = map.Contact(poppedArea);
                        arr.RemoveAt(currentIndex);

                        // Blocks of equal size are interchangeable, so the popped area is also
                        // marked as tried at earlier depths of the same size, which keeps a mere
                        // swap from being retried. E.g. for sizes {2, 2, 1}, popping depth 1 also
                        // marks that area at depth 0.
                        for (int i = currentIndex - 1; i >= 0 && currentSizes[currentIndex] == currentSizes[i]; --i)
                        {
                            usedAreas[i].Add(poppedArea);
                        }
                    }
                }
                else
                {
                    Area<bool> next = bears[ThreadedRandom.Range(0, bears.Count)];
                    // Recording the pick before going deeper means a later backtrack to this depth
                    // skips it.
                    usedAreas[currentIndex].Add(next);
                    arr.Add(next);
                    map = map.Substract(next);
                    currentIndex++;
                }
            }

            return arr;
        }

        /// <summary>
        /// True when both areas cover the same set of positions: equal cell counts, and every key
        /// of the first is found in the second.
        /// </summary>
        private bool CompareArea(Area<bool> firstArea, Area<bool> secondArea)
        {
            return firstArea.Cells.Count == secondArea.Cells.Count && firstArea.Cells.Keys.All(
                position => 
                    secondArea.Cells.ContainsKey(position));
        }

        /// <summary>
        /// Returns the candidate blocks of the given size, up to two per start position: one from a
        /// horizontal walk and one from a vertical walk. Sizes other than 1, 2 and 3 leave both
        /// step lists null and give an empty list.
        /// </summary>
        public List<Area<bool>> FindBears(List<Position> positions, int size)
        {
            List<Area<bool>> arr = new List<Area<bool>>();

            foreach (Position position in positions)
            {
                Func<Position, IList<Position>, Position>[] steps1 = null;
                Func<Position, IList<Position>, Position>[] steps2 = null;

                if (size == 1)
                {
                    steps1 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Right
                    };
                    steps2 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Down
                    };
                }
                else if (size == 2)
                {
                    // Three steps right, one down and three left snake through a block four wide
                    // and two tall; steps2 is the same walk turned upright.
                    steps1 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Down,
                        GroupWalker.Left,
                        GroupWalker.Left,
                        GroupWalker.Left
                    };

                    steps2 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Right,
                        GroupWalker.Up,
                        GroupWalker.Up,
                        GroupWalker.Up
                    };
                }
                else if (size == 3)
                {
                    // Counting the start, this walk covers six wide by three tall, so size n spans
                    // 2n by n cells and size 1 spans two cells side by side.
                    steps1 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Down,
                        GroupWalker.Left,
                        GroupWalker.Left,
                        GroupWalker.Left,
                        GroupWalker.Left,
                        GroupWalker.Left,
                        GroupWalker.Down,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right,
                        GroupWalker.Right
                    };

                    steps2 = new Func<Position, IList<Position>, Position>[]
                    {
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Right,
                        GroupWalker.Up,
                        GroupWalker.Up,
                        GroupWalker.Up,
                        GroupWalker.Up,
                        GroupWalker.Up,
                        GroupWalker.Right,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down,
                        GroupWalker.Down
                    };
                }

                if (null != steps1)
                {
                    List<Position> buffer = GroupWalker.TakeN(position, positions, steps1);
                    // An empty buffer counts as no fit, so this orientation adds no candidate.
                    if (buffer.Any())
                    {
                        Area<bool> bear = new Area<bool>();
                        bear.Add(buffer);
                        arr.Add(bear);
                        // Every cell of the candidate is set to true after the positions are
                        // added.
                        foreach (Position p in buffer)
                        {
                            bear.Cells[p] = true;
                        }
                    }
                }

                if (null != steps2)
                {
                    List<Position> buffer = GroupWalker.TakeN(position, positions, steps2);
                    if (buffer.Any())
                    {
                        Area<bool> bear = new Area<bool>();
                        bear.Add(buffer);
                        arr.Add(bear);
                        foreach (Position p in buffer)
                        {
                            bear.Cells[p] = true;
                        }
                    }
                }
            }

            return arr;
        }
    }
}

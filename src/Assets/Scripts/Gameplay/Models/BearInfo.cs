/*
 * Holds a bear's board positions and sizes, and derives its possible Arrangements with AreaFinder
 * each time Positions is set.
 */
using System.Collections.Generic;
using System.Threading;

namespace Assets.Scripts.Gameplay.Models
{
    public class BearInfo : IPositionInfo
    {
        private List<Position> _positions;

        public BearInfo()
        {
        }

        public int[] Sizes { get; set; }

        public List<Area<bool>> Arrangements { get; private set; }

        public List<Position> Positions
        {
            get { return _positions; }
            // Sizes is read during this setter, so it must be assigned before Positions for the
            // arrangements to use it.
            set
            {
                _positions = value;
                Arrangements = CalculateArrangements();
            }
        }

        private List<Area<bool>> CalculateArrangements()
        {
            // On the thread named ParsedLevelsKeeper.ThreadName nothing is computed and
            // Arrangements becomes null. RecalculateArrangements can fill it in later from another
            // thread.
            if (Thread.CurrentThread.Name != ParsedLevelsKeeper.ThreadName)
            {
                var positionArea = new Area<bool>(Positions, true);
                var areaFinder = new AreaFinder();
                return areaFinder.FindArrangements(Sizes, positionArea);
            }
            return null;
        }

        public void RecalculateArrangements()
        {
            Arrangements = CalculateArrangements();
        }
    }
}

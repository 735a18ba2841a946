/*
 * Rock level 4: it lies only on level 3 and has group priority 4, the highest rock level.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Rock level 4 ("RRRR"), one hit per level.
    /// </summary>
    public class Rock4StackableCell : RockStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(Rock3StackableCell) };

        public override IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public override void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceRock4(position);
        }

        public override int GetPriorityInGroup()
        {
            return 4;
        }
    }
}

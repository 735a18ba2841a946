/*
 * Rock level 3: it lies only on level 2 and has group priority 3, one above the layer it sits on.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Rock level 3 ("RRR"), one hit per level.
    /// </summary>
    public class Rock3StackableCell : RockStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(Rock2StackableCell) };

        public override IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public override void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceRock3(position);
        }

        public override int GetPriorityInGroup()
        {
            return 3;
        }
    }
}

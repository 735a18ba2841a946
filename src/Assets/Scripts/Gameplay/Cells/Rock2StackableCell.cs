/*
 * Rock level 2: it lies only on level 1 and has group priority 2, so a stack builds 1 then 2
 * upward.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Rock level 2 ("RR"), one hit per level.
    /// </summary>
    public class Rock2StackableCell : RockStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(Rock1StackableCell) };

        public override IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public override void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceRock2(position);
        }

        public override int GetPriorityInGroup()
        {
            return 2;
        }
    }
}

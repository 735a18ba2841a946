/*
 * Lowest rock level: it may lie on the floor or on either ice layer, so ice can stay underneath.
 * It draws its own face and has group priority 1, the lowest of the four rock levels.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Rock level 1 ("R"), one hit per level.
    /// </summary>
    public class Rock1StackableCell : RockStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(BottomStackableCell), typeof(Ice1StackableCell), typeof(Ice2StackableCell) };

        public override IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public override void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceRock1(position);
        }

        public override int GetPriorityInGroup()
        {
            return 1;
        }
    }
}

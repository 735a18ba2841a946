/*
 * Applies a start booster in its constructor. It picks a random cell that doesn't block moves and
 * holds a plain item, turns that item into the given special type, hides it and starts the
 * matching boost effect. effectEnded, handed to that effect, shows the item and reports success.
 * If no cell qualifies, finished(false) is called at once.
 */
using System;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class SpecialItemBoosterApplier : StartBoosterApplier
{
    public SpecialItemBoosterApplier( SpecialItemType specialItemType, Action<bool> finished) : base(finished)
    {
        // Only items with SpecialType None qualify, so an existing special item is never
        // overwritten.
        Cell targetCell = SingleScript<Board>.I.Game.field.GetLocalCells().Where(x => !x.IsBlockingMoves && x.CurrentItem != null && x.CurrentItem.SpecialType == SpecialItemType.None).RandomElement<Cell>();
            
        if (targetCell == null)
        {
            Debug.LogError("Can not apply " + specialItemType);
            // Reports failure and returns before any item is changed.
            finished(false);
            return;
        }

        targetCell.CurrentItem.SetSpecialItemType(specialItemType);
        // The item stays hidden until effectEnded runs. effectEnded reads targetCell.CurrentItem
        // at that later time.
        targetCell.CurrentItem.Hide();

        Action effectEnded = delegate
        {
            targetCell.CurrentItem.Show();
            if (finished != null)
            {
                finished(true);
            }
        };

        // Only ColorBomb, Flash and Butterfly start an effect here. Any other type is logged,
        // effectEnded is never handed on, and the item stays hidden.
        switch (specialItemType)
        {
            case SpecialItemType.ColorBomb:
                // The color bomb and butterfly effects get the item's Type through Init, and the
                // flash effect gets no Init call.
                ItemTypeDependedSpriteEffectController ctrlColor = SingleScript<Board>.I.Effect(EffectType.ColorBombBoostEffect, targetCell.Position, effectEnded, false, true).GetComponent<ItemTypeDependedSpriteEffectController>();
                ctrlColor.Init(targetCell.CurrentItem.Type);
                break;
            case SpecialItemType.Flash:
                EffectController ctrlUniversal = SingleScript<Board>.I.Effect(EffectType.UnivBombBoostEffect, targetCell.Position, effectEnded, false, true).GetComponent<EffectController>();
                break;
            case SpecialItemType.Butterfly:
                ItemTypeDependedSpriteEffectController ctrlButterfly = SingleScript<Board>.I.Effect(EffectType.ButterflyBoostEffect, targetCell.Position, effectEnded, false, true).GetComponent<ItemTypeDependedSpriteEffectController>();
                ctrlButterfly.Init(targetCell.CurrentItem.Type);
                break;
            default:
                Debug.LogError("Unexpected special item type : " + specialItemType);
                break;
        }
    }
}

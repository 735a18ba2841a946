/*
 * Effect that stores up to two completion callbacks, one plain and one that receives a board
 * position and item type. CallFinishedAction runs each stored callback at most once.
 */
using System;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class EffectController : Assets.Scripts.Gameplay.BaseEffect {
    private Action<Position, ItemType> finishedPosition;
    private Action finished;
    public Position position;
    public ItemType type;

    /// <summary>
    /// A new call replaces the earlier callback. position and type stay public for later reads.
    /// </summary>
    public void AssociateFinishedAction(Action<Position, ItemType> finishedPosition, Position position, ItemType type) {
        this.finishedPosition = finishedPosition;
        this.position = position;
        this.type = type;
    }

    public void AssociateFinishedAction(Action finished) {
        this.finished = finished;
    }

    public void CallFinishedAction() {
        // The plain callback runs before the positional one. Each is cleared after it runs, so
        // repeated calls do nothing until a callback is associated again.
        if (finished != null) {
            finished();
            finished = null;
        }
        if (finishedPosition != null) {
            finishedPosition(position, type);
            finishedPosition = null;
        }
    }
}

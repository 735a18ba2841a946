/*
 * Runs the square bomb. It searches a 3x3 area around the centre, or 5x5 for a big boom, and
 * activates the items and cells it finds in timed rings driven by one shared timer. A TickTack
 * coroutine advances the timer each frame. Each pending item or cell waits until the timer reaches
 * DELAY_AFTER_ANIMATION plus its ring delay, and items also play an explosion animation partway
 * through. Init schedules the object's destruction after the relevant ring delay plus the
 * animation and destroy delays.
 */
using Assets.Scripts.Gameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SquareEffectHandler : AEffectHandler
{
    private const float DELAY_AFTER_ANIMATION = 0.3f;
    private const float FIRST_CIRCLE_ACTIVATION_DELAY = 0.05f;
    private const float SECOND_CIRCLE_ACTIVATION_DELAY = 0.15f;
    private const float THIRD_CIRCLE_ACTIVATION_DELAY = 0.25f;
    private const float DESTROY_DELAY = 0.1f;
    private const int RADIUS = 1;
    private const int BIG_BOOM_RADIUS = 2;

    /// <summary>
    /// Normal: 0.3 + 0.05 + 0.1 = 0.45 s; big boom: 0.3 + 0.25 + 0.1 = 0.65 s.
    /// </summary>
    private float GetDelayToDestroy(bool bigBoom)
    {
        return DELAY_AFTER_ANIMATION + (bigBoom ? THIRD_CIRCLE_ACTIVATION_DELAY : FIRST_CIRCLE_ACTIVATION_DELAY) + DESTROY_DELAY;
    }

    bool isBigBoom;
    /// <summary>
    /// Seconds since StartBombEffect, advanced by TickTack; every wait compares against this value.
    /// </summary>
    float timer;

    /// <summary>
    /// Cells and items with a pending delayed activation, so repeated search hits do not schedule
    /// them twice; each entry is removed when its action runs.
    /// </summary>
    private List<Cell> cellsAffected = new List<Cell>();
    private List<Item> itemsAffected = new List<Item>();

    protected override void EffectStart()
    {
        base.EffectStart();
        StartBombEffect();
    }

    public void Init(Position position, ItemType type, IEnumerable<IMatchModificator> matchModificators, bool isBigBoom)
    {
        Init(position, type, matchModificators);
        this.isBigBoom = isBigBoom;
        Destroy(gameObject, GetDelayToDestroy(isBigBoom));
    }

    protected override void EnteredItem(Item item)
    {
        if (itemsAffected.Contains(item) || item.IsSecondTime || item.IsDestroying)
            return;
        Position itemPos = SingleScript<Board>.Instance.GetPositionByWorldCoords(item.transform.position);
        // The item on the centre cell is skipped.
        if (itemPos != null && itemPos.Equals(EffectPosition))
            return;

        itemsAffected.Add(item);
        StartCoroutine(AnimateAndActivateItem(item, () =>
        {
            itemsAffected.Remove(item);
            var activated = SingleScript<Board>.Instance.ActivateItem(item, matchModificators: StartMatchModificators);
            if (activated)
                ScoreLabel.AddItemType(item.SpecialType);
            var cell = SingleScript<Board>.Instance.GetCellByItem(item);
            AddCellTypeToLabel(cell);
        }));
    }

    protected override void EnteredCell(Cell cell)
    {
        if (cellsAffected.Contains(cell) || !SingleScript<Board>.Instance.CellIsLocal(cell) || cell.Position.Equals(EffectPosition))
            return;

        if (isBigBoom)
        {
            var relativePosition = cell.Position - EffectPosition;
            var animationPos = relativePosition;
            // A big boom ignores cells more than two steps away on either axis.
            if (Mathf.Abs(animationPos.Col) > BIG_BOOM_RADIUS || Mathf.Abs(animationPos.Row) > BIG_BOOM_RADIUS)
                return;
        }

        cellsAffected.Add(cell);
        StartCoroutine(DelayedRun(cell, () =>
        {
            cellsAffected.Remove(cell);
            cell.ActivateCell(ActivateCellType.InBonusMatch, SingleScript<Board>.Instance.Goal,
                matchModificators: StartMatchModificators);
            AddCellTypeToLabel(cell);
        }));
    }

    protected override IEnumerable<IMatchModificator> GetMatchModificatorsForPosition(Position pos)
    {
        return StartMatchModificators;
    }

    private void StartBombEffect()
    {
        // A radius of 1 gives a 3x3 square and 2 gives a 5x5 one.
        int radius = isBigBoom ? 2 : 1;


        List<List<Position>> positions = new List<List<Position>>()
        {
            new List<Position>() {EffectPosition}
        };

        List<Position> positions1 = new List<Position>();

        positions.Add(positions1);

        for (int i = -radius; i <= radius; i++)
        {
            for (int j = -radius; j <= radius; j++)
            {
                if(i == 0 && j == 0)
                    continue;
                // Adds the row, square and column positions, so positions repeat and i = 0 adds
                // the centre; the Entered callbacks skip the centre and repeats still pending.
                positions1.Add(new Position(EffectPosition.Col + i, EffectPosition.Row));
                positions1.Add(new Position(EffectPosition.Col + i, EffectPosition.Row + j));
                positions1.Add(new Position(EffectPosition.Col, EffectPosition.Row + j));
            }
        }

        // The timer starts here, before the search, so all ring delays count from this call.
        StartCoroutine(TickTack());

        SearchItemsAndCells(positions);
    }

    private void SearchItemsAndCells(List<List<Position>> positions)
    {
        var positionsForAction = positions.SelectMany(a => a).ToList();
        base.SearchItemsAndCells(positionsForAction);
    }

    IEnumerator AnimateAndActivateItem(Item item, Action activationAction)
    {
        if (item == null)
            yield break;

        Position itemPosition = SingleScript<Board>.Instance.GetPositionByWorldCoords(item.transform.position);
        if (itemPosition == null)
            yield break;

        var offsetPos = itemPosition - EffectPosition;
        var timeToWait = GetTimeToWait(offsetPos);
        // Example: offset (2,1) is in the second ring, so its animation starts at 0.15 s and
        // activation follows at 0.45 s.
        while (timer < timeToWait)
            yield return null;

        // Items that vanished, are already exploding or are hidden are neither animated nor
        // activated.
        if(item == null || item.IsDestroying || item.IsBombing || !item.IsVisible)
            yield break;

        PlayAnimation(item, offsetPos);

        while (timer < DELAY_AFTER_ANIMATION + timeToWait)
            yield return null;

        if (activationAction != null)
        {
            // Only offsets within two steps on both axes are activated.
            if (Mathf.Abs(offsetPos.Col) < 3 && Mathf.Abs(offsetPos.Row) < 3)
            {
                activationAction();
            }
        }
    }

    private void PlayAnimation(Item item, Position offsetPos)
    {
        if (!CanAnimateExplosion(item))
            return;

        item.Animator.AnimateSqureBomb(isBigBoom);

        var anim = item.GetComponentsInChildren<Animator>(true)[0];

        if (anim == null)
        {
            Debug.Log("Trying to animate disabled item :" + item.Type + "/" + item.SpecialType);
            return;
        }

        // The animator receives the item's offset from the centre as its two floats.
        anim.SetFloat("BombExplPosX", offsetPos.Col);
        anim.SetFloat("BombExplPosY", offsetPos.Row);
    }

    private bool CanAnimateExplosion(Item item)
    {
        var cell = SingleScript<Board>.Instance.GetCellByItem(item);
        if (cell != null)
        {
            // Items in honey cells are not animated.
            if (cell.ContainsCellType(CellType.Honey))
                return false;
        }

        return true;
    }

    IEnumerator DelayedRun(Cell cell, Action action)
    {
        var pos = cell.Position - EffectPosition;
        // Cells activate together with the items of their ring, after the animation delay.
        while (timer < DELAY_AFTER_ANIMATION + GetTimeToWait(pos))
            yield return null;
        if (action != null)
            action();
    }

    IEnumerator TickTack()
    {
        // Stops after 5 s, beyond the longest wait of 0.3 + 0.25 = 0.55 s.
        while (timer < 5f)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Rings by the larger axis distance: up to 1 waits 0.05 s, up to 2 waits 0.15 s, and beyond
    /// waits 0.25 s. Example: (1,-1) gives 0.05 s and (-2,0) gives 0.15 s.
    /// </summary>
    float GetTimeToWait(Position offset)
    {
        if (Mathf.Abs(offset.Col) > BIG_BOOM_RADIUS || Mathf.Abs(offset.Row) > BIG_BOOM_RADIUS)
        {
            return THIRD_CIRCLE_ACTIVATION_DELAY;
        }
        if (Mathf.Abs(offset.Col) > RADIUS || Mathf.Abs(offset.Row) > RADIUS)
        {
            return SECOND_CIRCLE_ACTIVATION_DELAY;
        }
        return FIRST_CIRCLE_ACTIVATION_DELAY;
    }
}

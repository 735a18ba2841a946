/*
 * Runs the end-of-level crush as a coroutine on the Invoker singleton. After a start delay it
 * schedules two new item types with random delays and activates the special items on the board. If
 * moves remain, it converts up to MovesLeft ordinary items into random specials, zeroes the move
 * counter and activates again, then invokes the callback. Activation hands queued items to the
 * Board one at a time and also picks up specials the Board creates meanwhile. It ends once the
 * queue is empty and the board has stayed calm for a set time, measured by a shared static timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.Scripts.Gameplay.Constants;

using EffectType = Assets.Scripts.Gameplay.EffectType;

using Position = Assets.Scripts.Gameplay.Position;
using ScoreLabel = Assets.Scripts.Gameplay.ScoreLabel;

public static class Crusher
{
    #region ScoreLabels Delay
    /// <summary>
    /// Delay before a converted item's score label is shown.
    /// </summary>
    private const float SCORE_LABEL_DELAY = 0.3f;
    #endregion

    #region Create SpecialItems Delays
    /// <summary>
    /// Pause between conversions; also sets how long the moves counter takes to count down in the
    /// GUI.
    /// </summary>
    private const float CREATE_SPECIAL_ITEM_DELAY = 0.1f;
    /// <summary>
    /// Wait after each activation attempt, whether or not an item was activated.
    /// </summary>
    private const float ACTIVATE_SPECIAL_ITEM_DELAY = 0.6f;
    /// <summary>
    /// Pause after the last conversion.
    /// </summary>
    private const float ALL_SPECIAL_ITEMS_CREATED_DELAY = 1.5f;
    #endregion

    #region Start Delay
    /// <summary>
    /// Wait before the crush starts.
    /// </summary>
    private const float START_DELAY = 1.0f;
    #endregion

    #region Activate SpecialItems Delays
    /// <summary>
    /// Calm time the board must reach before activation ends, and also the pause after it ends.
    /// </summary>
    private const float ALL_SPECIAL_ITEMS_ACTIVATED_DELAY = 0.75f;
    #endregion

    /// <summary>
    /// Seconds of continuous calm, shared by every run; reset at the start of each calm wait and
    /// whenever the board stops being calm.
    /// </summary>
    private static float boardCalmedDownSecondsLast = 0.0f;

    /// <summary>
    /// A converted item gets one of these four types, picked uniformly at random.
    /// </summary>
    private static readonly List<SpecialItemType> SpecialItemTypesCanBeCreatedByCrusher = new List<SpecialItemType>()
    {
        SpecialItemType.Bomb,
        SpecialItemType.Butterfly,
        SpecialItemType.HorizontalLine,
        SpecialItemType.VerticalLine,
    };

    /// <summary>
    /// Crushing has work while moves remain or while any local cell holds an activatable special
    /// item.
    /// </summary>
    public static bool CanCrush()
    {
        if (SingleScript<Board>.Instance.MovesLeft > 0)
        {
            return true;
        }
        var cellsForCrushing = SingleScript<Board>.Instance.Game.field.GetLocalCells().Any(CellHasSpecialItemCanBeActivated);
        if (cellsForCrushing)
        {
            return true;
        }
        return false;
    }

    public static void Crush(System.Action callback)
    {
        SSingleton<Invoker>.Instance.DoCoroutine(CrushCoroutine(callback));
    }

    static IEnumerator CrushCoroutine(System.Action callback)
    {
        yield return new WaitForSeconds(START_DELAY);
        {
            // Each AddNewItemType call gets a random number of seconds between a minimum and a
            // maximum read from DynamicVariables.
            var addItemTypeSeconds = Random.Range(
                float.Parse(SSingleton<DynamicVariables>.Instance.MinTimeToAddOneItemType.ToString()),
                float.Parse(SSingleton<DynamicVariables>.Instance.MaxTimeToAddOneItemType.ToString()));
            SingleScript<Board>.Instance.AddNewItemType(addItemTypeSeconds);
            addItemTypeSeconds = Random.Range(
                float.Parse(SSingleton<DynamicVariables>.Instance.MinTimeToAddTwoItemTypes.ToString()),
                float.Parse(SSingleton<DynamicVariables>.Instance.MaxTimeToAddTwoItemTypes.ToString()));
            SingleScript<Board>.Instance.AddNewItemType(addItemTypeSeconds);
        }
        // Existing specials go first; conversion and a second activation pass run only if moves
        // remain.
        yield return SSingleton<Invoker>.Instance.DoCoroutine(ActivateSpecialItems());
        if (SingleScript<Board>.Instance.MovesLeft > 0)
        {
            yield return SSingleton<Invoker>.Instance.DoCoroutine(CreateSpecialItems());
            yield return SSingleton<Invoker>.Instance.DoCoroutine(ActivateSpecialItems());
        }
        // The callback may be null.
        callback?.Invoke();
    }

    static IEnumerator ActivateSpecialItems()
    {
        var itemsCanBeActivated = SingleScript<Board>.Instance.Game.field.GetLocalCells()
            .Where(CellHasSpecialItemCanBeActivated)
            .Select(x => x.CurrentItem)
            .ToList();
        if (itemsCanBeActivated.Count == 0)
        {
            yield break;
        }

        // Activation order is random. Specials created by the Board during this pass are inserted
        // at a random index of the same queue.
        itemsCanBeActivated.Shuffle();
        System.Action<Item> newSpecialItemCreatedEventHandler = (x) => itemsCanBeActivated.AddToRandomIndex<Item>(x);
        // Subscribed only for this pass and removed once the pass ends.
        SingleScript<Board>.Instance.SpecialItemCreatedEvent += newSpecialItemCreatedEventHandler;

        while (true)
        {
            while (itemsCanBeActivated.Count > 0)
            {
                // Null entries are dropped before each pick.
                itemsCanBeActivated.RemoveAll(x => x == null);
                // No item is activated while recoloring is in progress; the loop still waits its
                // delay and polls again.
                if (SingleScript<BoardPhysicsEffects>.Instance.RecoloringInProcess == false)
                {
                    // Picks the first queued item that is not destroying, moving or bombing; if
                    // none qualifies, nothing is activated this step.
                    var itemGoingBeActivated = itemsCanBeActivated
                        .FirstOrDefault(x => x.IsDestroying == false && x.IsMoving == false && x.IsBombing == false);
                    if (itemGoingBeActivated != null)
                    {
                        itemsCanBeActivated.Remove(itemGoingBeActivated);
                        SingleScript<Board>.Instance.ActivateItem(itemGoingBeActivated);
                    }
                }
                // Each step costs this delay, so four queued items take at least 4 × 0.6 = 2.4
                // seconds.
                yield return new WaitForSeconds(ACTIVATE_SPECIAL_ITEM_DELAY);
            }

            // Calm has to be observed anew after the queue empties.
            boardCalmedDownSecondsLast = 0.0f;
            var someItemCanBeActivated = false;
            // Waits frame by frame until a newly created special joins the queue (activation
            // resumes) or the board has stayed calm long enough (the pass ends).
            while (true)
            {
                var boardIsCalmedDown = BoardIsCalmDawned();
                someItemCanBeActivated = itemsCanBeActivated.Count != 0;
                if (someItemCanBeActivated)
                {
                    break;
                }
                if (boardIsCalmedDown)
                {
                    break;
                }
                yield return null;
            }
            if (!someItemCanBeActivated)
            {
                break;
            }
        }

        SingleScript<Board>.Instance.SpecialItemCreatedEvent -= newSpecialItemCreatedEventHandler;
        yield return new WaitForSeconds(ALL_SPECIAL_ITEMS_ACTIVATED_DELAY);
    }

    /// <summary>
    /// Adds Time.deltaTime while the analyzer reports calm and resets to zero otherwise. It returns
    /// true only after 0.75 seconds of unbroken calm, about 45 frames at 60 fps.
    /// </summary>
    static bool BoardIsCalmDawned()
    {
        if (BoardAnalizator.BoardIsCalmDawned())
        {
            boardCalmedDownSecondsLast += Time.deltaTime;
        }
        else
        {
            boardCalmedDownSecondsLast = 0.0f;
        }

        return boardCalmedDownSecondsLast >= ALL_SPECIAL_ITEMS_ACTIVATED_DELAY;
    }

    /// <summary>
    /// Any special type counts except None, Bottle and Rubber.
    /// </summary>
    private static bool CellHasSpecialItemCanBeActivated(Cell cell)
    {
        return cell.CurrentItem != null &&
        cell.CurrentItem.SpecialType != SpecialItemType.None &&
        cell.CurrentItem.SpecialType != SpecialItemType.Bottle &&
        cell.CurrentItem.SpecialType != SpecialItemType.Rubber;
    }

    static IEnumerator CreateSpecialItems()
    {
        var itemsCanBeConvertedToSpecialItems = SingleScript<Board>.Instance.Game.field.GetLocalCells()
            .Where(CellHasItemCanBeConvertedToSpecialItem)
            .Select(x => x.CurrentItem)
            .ToList();
        // The count is capped by both moves and candidates: 5 moves and 12 candidates give 5
        // conversions, while 7 moves and 3 candidates give 3.
        var creatingItemsCount = Mathf.Min(SingleScript<Board>.Instance.MovesLeft, itemsCanBeConvertedToSpecialItems.Count);
        if (creatingItemsCount == 0)
        {
            yield break;
        }
        // All remaining moves are zeroed even when fewer items are converted. The GUI counts down
        // from the saved value over count × 0.1 seconds, e.g. 0.5 seconds for 5 items.
        var movesLeft = SingleScript<Board>.Instance.MovesLeft;
        SingleScript<Board>.Instance.MovesLeft = 0;
        var timeToCreateAllBonuses = creatingItemsCount * CREATE_SPECIAL_ITEM_DELAY;
        SingleScript<SceneGuiGame>.Instance.LeftMovesCountTo0(movesLeft, timeToCreateAllBonuses);

        // Random removal trims the candidates to the cap; the shuffle then sets the conversion
        // order.
        while (itemsCanBeConvertedToSpecialItems.Count > creatingItemsCount)
        {
            itemsCanBeConvertedToSpecialItems.RemoveAt(Random.Range(0, itemsCanBeConvertedToSpecialItems.Count));
        }
        itemsCanBeConvertedToSpecialItems.Shuffle();

        while (itemsCanBeConvertedToSpecialItems.Count > 0)
        {
            var item = itemsCanBeConvertedToSpecialItems[0];
            itemsCanBeConvertedToSpecialItems.RemoveAt(0);

            var targetSpecialItemType = SpecialItemTypesCanBeCreatedByCrusher[Random.Range(0, SpecialItemTypesCanBeCreatedByCrusher.Count)];
            item.SetSpecialItemType(targetSpecialItemType);
            // The label's score depends on the chosen special type.
            CreateScoreLabelWithDelay(item, targetSpecialItemType, SCORE_LABEL_DELAY);

            // Plays the conversion effect at the item's position.
            SingleScript<Board>.Instance.Effect(
                EffectType.ConvertingToSpecialItem,
                SingleScript<Board>.Instance.GetPositionByItem(item),
                null
            );

            PlayBonusItemsAddSound();

            yield return new WaitForSeconds(CREATE_SPECIAL_ITEM_DELAY);
        }

        yield return new WaitForSeconds(ALL_SPECIAL_ITEMS_CREATED_DELAY);
    }

    static void PlayBonusItemsAddSound()
    {
        SoundController.PlaySound(AudioClipName.bonus_items_add);
    }

    /// <summary>
    /// No label is created when the item has no board position.
    /// </summary>
    static void CreateScoreLabelWithDelay(Item item, SpecialItemType sItemType, float delay)
    {
        var itemPosition = SingleScript<Board>.Instance.GetPositionByItem(item);
        if (itemPosition != null)
        {
            var scoreLabel = new ScoreLabel(itemPosition, item.Type, matchType: ScoreLabel.MatchType.SpecialMatch);
            SingleScript<Board>.Instance.ScoreLabelEffectWithDelay(scoreLabel, delay, ScoreBySpecialItemType(sItemType));
        }
    }

    /// <summary>
    /// Score shown for each special type; unlisted types score 0.
    /// </summary>
    static int ScoreBySpecialItemType(SpecialItemType sItemType)
    {
        switch (sItemType)
        {
            case SpecialItemType.Butterfly:
                return 250;
            case SpecialItemType.HorizontalLine:
            case SpecialItemType.VerticalLine:
                return 500;
            case SpecialItemType.Bomb:
                return 1000;
            case SpecialItemType.Flash:
                return 1250;
            case SpecialItemType.ColorBomb:
                return 1500;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Candidates have a real item type and no special type yet.
    /// </summary>
    private static bool CellHasItemCanBeConvertedToSpecialItem(Cell cell)
    {
        return cell.CurrentItem != null &&
        cell.CurrentItem.Type != ItemType.None &&
        cell.CurrentItem.SpecialType == SpecialItemType.None;
    }
}

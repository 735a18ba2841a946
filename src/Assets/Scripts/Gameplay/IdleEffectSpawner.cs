/*
 * Adds idle hint animations to board items while the player is not acting. Each frame, Update
 * counts down per-item cooldowns and then accumulates idle time. Once enough time has passed and
 * fewer than max_animating_items effects are running, SpawnAnim picks an eligible cell from
 * GetCellsForSpawn. Eligible cells hold bottles or ladybugs, and their items are not already
 * animating or cooling down. A finished effect is moved from currentEffects to pastEffects. Any
 * touch end, or a board that cannot be touched, resets the timers through ResetDelays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Gameplay
{
    public class IdleEffectSpawner : MonoBehaviour
    {
        float delay_boardAction;
        /// <summary>
        /// Only delay_spawn_max is initialised, so delay_spawn_min starts at 0 and each spawn waits
        /// a random time between 0 and 4 seconds.
        /// </summary>
        float delay_spawn_min, delay_spawn_max = 4;
        /// <summary>
        /// Cooldown, in seconds, before an item whose effect finished can be picked again.
        /// </summary>
        float delay_for_one_item = 1.5f;
        int max_animating_items = 3;

        float timeSinceLastBoardAction;
        float timeSinceLastEffectSpawn;
        float nextSpawnDelay;

        List<IdleEffect> currentEffects = new List<IdleEffect>();
        
        /// <summary>
        /// Items whose effect ended recently, each with its remaining cooldown; GetCellsForSpawn
        /// skips them.
        /// </summary>
        List<AnimationPastTimeInfo> pastEffects = new List<AnimationPastTimeInfo>();
        Item lastAnimatedItem;

        void Awake()
        {
            InputController.Instance.TouchEnded_Event += OnClick;
        }

        void OnClick(ScreenTouch obj)
        {
            ResetDelays();
        }

        void Update()
        {
            // Cooldowns run even when the board is missing or locked, so they expire during
            // non-idle time too.
            pastEffects
                .Do(a => a.remainingDelay -= Time.deltaTime);

            // Entries whose item was destroyed (Unity null) are dropped along with expired ones.
            pastEffects
                .RemoveAll(a => a.item == null || a.remainingDelay <= 0);

            if(!Board.Exists)
                return;

            if (!Board.I.CanTouch)
            {
                // While the board rejects touches, idle time does not build up, so hints start
                // only after it unlocks.
                ResetDelays();
                return;
            }

            timeSinceLastBoardAction += Time.deltaTime;

            if (timeSinceLastBoardAction >= delay_boardAction)
            {
                timeSinceLastEffectSpawn += Time.deltaTime;
                if (timeSinceLastEffectSpawn >= nextSpawnDelay && currentEffects.Count < max_animating_items)
                {
                    SpawnAnim();
                }
            }
        }

        public void ResetDelays()
        {
            timeSinceLastBoardAction = 0;
            timeSinceLastEffectSpawn = 0;
            nextSpawnDelay = 0;
        }


        private void SpawnAnim()
        {
            IEnumerable<Cell> cells = GetCellsForSpawn();
            if (cells != null && cells.Count() > 0)
            {
                // The item just animated is skipped only when another choice exists; a single
                // remaining cell may repeat it.
                if (cells.Count() > 1)
                    cells = cells.Where(a => a.CurrentItem != lastAnimatedItem);

                Cell randomcell = cells.ToList().RandomElement();
                Item item = randomcell.CurrentItem;
                lastAnimatedItem = item;
                EffectType type = EffectType.IdleThimble;
                // Bubble items get the ladybug effect; every other eligible item gets the thimble
                // effect.
                if (item.SpecialType == SpecialItemType.Bubble)
                    type = EffectType.IdleLadybug;
                IdleEffect effect = EffectsCreator.I.EffectsPool.GetInstance(type, false).effect as IdleEffect;
                effect.transform.parent = item.transform;
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one;
                effect.target = item;
                // The huge deinit delay leaves ending to the effect itself, which then runs
                // finishedCallback.
                effect.Init(float.MaxValue);
                currentEffects.Add(effect);
                effect.finishedCallback = () =>
                {
                    currentEffects.Remove(effect);
                    effect.Deinit();
                    pastEffects.Add(new AnimationPastTimeInfo() { item = effect.target, remainingDelay = delay_for_one_item });
                };
            }
            // The next delay is rolled and the timer is cleared even when no cell was found, so
            // the search retries after that delay.
            nextSpawnDelay = Random.Range(delay_spawn_min, delay_spawn_max);
            timeSinceLastEffectSpawn = 0;
        }
        
        class AnimationPastTimeInfo
        {
            public Item item;
            public float remainingDelay;
        }

        IEnumerable<Cell> GetCellsForSpawn()
        {
            IEnumerable<Cell> cells = GetBotleCells();
            if (cells == null)
                cells = GetLadybugCells();
            else
                cells = cells.Union(GetLadybugCells());

            if (cells == null)
                return null;

            cells = cells
                .Where(a => a != null && a.CurrentItem != null && 
                    !currentEffects.Any(b => b.target != null && b.target == a.CurrentItem)
                    && !pastEffects.Any(b => b.item == a.CurrentItem));
            return cells;
        }

        private IEnumerable<Cell> GetLadybugCells()
        {
            return Board.I.BoardAbstraction.GetLocalCells().Where(CellWithLadybug);
        }

        private bool CellWithLadybug(Cell cell)
        {
            return cell.CurrentItem != null && 
                cell.CurrentItem.SpecialType == SpecialItemType.Bubble && !cell.CurrentItem.IsDestroying;
        }

        private IEnumerable<Cell> GetBotleCells()
        {
            if (!Board.Exists || Board.I.Game == null || Board.I.Game.field == null)
                return null;
            
            IEnumerable<Position> poses = Board.I.Game.field.GetLocalCellsPositions();

            if (poses == null)
                return null;

            // One past the highest row among the field positions; for rows 0 to 8 this gives 9.
            int maxRow = poses.Where(a => a != null).Max(x => x.Row).Row + 1;

            // With that example, a water level of 9 or more gives no bottle cells.
            if (Board.I.WaterLevel >= maxRow)
                return null;

            return Board.I.GetBottleLocalCells();
        }

        void OnDestroy()
        {
            // The input controller may already be gone at teardown, so the handler is removed only
            // if it still exists.
            if (InputController.Exists)
            {
                InputController.Instance.TouchEnded_Event -= OnClick;
            }
        }
    }
}

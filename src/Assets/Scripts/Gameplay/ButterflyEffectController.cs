/*
 * Flies a butterfly effect from a start point to a board cell, then reports completion and frees
 * itself through Deinit. Init picks body and wing sprites by item colour, or a spreader set when
 * any match modificator is a spreader. It can also show a line or bomb payload along with a
 * matching animator trigger. While flying, it listens for screen type changes and moves the
 * destination to the cell's new UI position. The subscription is dropped when the flight finishes
 * or the object is destroyed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gameplay {
    public class ButterflyEffectController : BaseEffect {
        /// <summary>
        /// One look of the butterfly. flownBomb is the sprite drawn when it carries a bomb.
        /// </summary>
        [Serializable]
        private class Sprites {
            public Sprite body;
            public Sprite wing_1;
            public Sprite wing_2;

            public Sprite flownBomb;
        }

        [Serializable]
        private class SpritesByType : SerializableDictionary<ItemType, Sprites> { }
        /// <summary>
        /// Flight duration in seconds, passed to MovePositionTo.
        /// </summary>
        private const float BUTTERFLY_MOVE_TIME = 0.96f;

        [SerializeField]
        private MovePosition movePosition;

        [SerializeField]
        private SpriteRenderer sprite_body;
        [SerializeField]
        private SpriteRenderer sprite_wing_1;
        [SerializeField]
        private SpriteRenderer sprite_wing_2;
        [SerializeField]
        private SpriteRenderer sprite_flownBomb;

        [SerializeField]
        private Transform flowLine;

        [SerializeField]
        private Sprites spreaderSprites;

        [SerializeField]
        private SpritesByType spritesByType;

        /// <summary>
        /// Kept so the destination can be recomputed after a screen type change.
        /// </summary>
        private Position targetCellPosition;

        /// <summary>
        /// Only activates payload objects; Init hides both beforehand. None shows nothing, and any
        /// type that is not listed is logged as an error.
        /// </summary>
        private void SetFlownType(SpecialItemType specialItemType)
        {
            switch (specialItemType)
            {
                case SpecialItemType.None:
                    break;
                case SpecialItemType.VerticalLine:
                case SpecialItemType.HorizontalLine:
                    flowLine.gameObject.SetActive(true);
                    break;
                case SpecialItemType.Bomb:
                    sprite_flownBomb.gameObject.SetActive(true);
                    break;
                default:
                    Debug.LogError(specialItemType + " unexpected");
                    break;
            }
        }

        public void Init(Vector3 beginPosition,
                         Vector3 targetPosition,
                         Position targetCellPos,
                         ItemType item,
                         Action finished,
                         SpecialItemType additionalSpecialItemType,
                         IMatchModificator[] matchModificators = null)
        {
            // Unsubscribing before subscribing keeps a reused instance from holding duplicate
            // handlers.
            ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChanged;
            ScreenController.ScreenTypeChanged_Event += OnScreenTypeChanged;
            targetCellPosition = targetCellPos;

            // Hides any payload left from a previous use.
            flowLine.gameObject.SetActive(false);
            sprite_flownBomb.gameObject.SetActive(false);

            InitButterflySprites(item, matchModificators);

            // With None, no trigger is set and the animator stays in its current state.
            if (additionalSpecialItemType != SpecialItemType.None)
            {
                SetFlownType(additionalSpecialItemType);
                switch (additionalSpecialItemType)
                {
                    case SpecialItemType.Bomb:
                        animators[0].animator.SetTrigger("SquareBomb");
                        break;
                    case SpecialItemType.VerticalLine:
                    case SpecialItemType.HorizontalLine:
                        animators[0].animator.SetTrigger("LineBomb");
                        break;
                    default:
                        animators[0].animator.SetTrigger("Simple");
                        break;
                }
            }

            // Base Init is not called here, so the base countdown does not run unless isFree was
            // cleared elsewhere. The effect ends through Deinit in this callback, and finished
            // must not be null.
            movePosition.MovePositionTo(beginPosition, targetPosition, () =>
            {
                ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChanged;
                finished();
                Deinit();
            }, BUTTERFLY_MOVE_TIME);
        }

        private void OnDestroy()
        {
            ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChanged;
        }

        private void InitButterflySprites(ItemType item, IMatchModificator[] matchModificators)
        {
            Sprites neededSprites = null;
            if (matchModificators != null && matchModificators.Any(x => x.GetMatchModificatorType == MatchModificatorType.Spreader))
            {
                neededSprites = spreaderSprites;
            }
            else
            {
                if (item == ItemType.None)
                {
                    // Range with ints excludes the upper bound, so it draws from 0 up to the value
                    // count minus 2. For example, 8 values give 0 to 6, cast directly to ItemType.
                    item = (ItemType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(ItemType)).Length - 1);
                }
                // With no entry, neededSprites stays null and the sprites from the previous use
                // remain.
                if (spritesByType.Keys.Contains(item))
                {
                    neededSprites = spritesByType[item];
                }
            }

            if (neededSprites != null)
            {
                sprite_body.sprite = neededSprites.body;
                sprite_wing_1.sprite = neededSprites.wing_1;
                sprite_wing_2.sprite = neededSprites.wing_2;
                sprite_flownBomb.sprite = neededSprites.flownBomb;
            }
        }

        private void OnScreenTypeChanged(ScreenType type)
        {
            // The new cell coordinates are fetched in a deferred call and handed to movePosition,
            // so the flight heads to where the cell is now.
            DeferredRun.RunNextFrame_s(() =>
            {
                movePosition.UpdateTargetPosition(SingleScript<Board>.I.GetUICoordinates(targetCellPosition));
            });
        }
    }
}

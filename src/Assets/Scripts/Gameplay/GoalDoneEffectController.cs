/*
 * Plays the celebration effect for a completed level goal, then flies it along a curve to the
 * goals area of the game GUI. An Init method creates the matching child effect under this object
 * and records the collected goal in the level stats. When the child's animation finishes,
 * ShowAnimationEnded either flies the effect, rotating and rescaling it, or removes it at once. On
 * arrival it lowers the board's goal counter if asked and plays the board's goal end effect. While
 * enabled it listens for screen orientation changes and recomputes the final scale and flight
 * endpoints.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Gameplay
{
    public class GoalDoneEffectController : BaseEffect
    {
        private const float FLY_TO_GOALS_TIME = 0.8f;
        private const float BEAR_FINAL_ROTATION = -6.5f;
        private const float BEE_FINAL_ROTATION = 25f;
        private const float BEAR_FINAL_SCALE = 0.37f;
        private const float BEE_FINAL_SCALE = 1.6f;
        private const float LADDY_BUG_FINAL_SCALE = 1.9f;
        private const float BOTTLE_FINAL_SCALE = 1.1f;

        /// <summary>
        /// Set per InitEffect call; read only when the flight lands, to decide whether the board's
        /// goal counter is lowered.
        /// </summary>
        private bool _shouldDecreaseGoalCounter;
        private Transform _currentEffect;

        [SerializeField]
        private MovePosition movePosition;

        private BaseEffect _childEffect;

        /// <summary>
        /// Defaults to flying; only InitBottleEffect turns it off, and Deinit turns it back on so a
        /// reused instance flies again.
        /// </summary>
        private bool _needFly = true;

        private Animator _animator;

        private GoalInfo.GoalType _goalType = GoalInfo.GoalType.Empty;
        /// <summary>
        /// Target scale for the scale-down coroutine, rebuilt from the goal type and screen
        /// multiplier by OnScreenTypeChanged.
        /// </summary>
        private Vector3 _finalGoalScale = Vector3.one;

        private float FinalScaleMultiplier
        {
            get
            {
                // Vertical layouts shrink the flown effect to 0.59 of its per-goal scale;
                // horizontal ones and any other value keep it at 1.
                switch (SSingleton<ScreenController>.I.ScreenType)
                {
                    case ScreenType.Vertical: return 0.59f;
                    case ScreenType.SquareVertical: return 0.59f;
                    case ScreenType.Horizontal: return 1f;
                    case ScreenType.SquareHorizontal: return 1f;
                    default:  return 1f;
                }
            }
        }

        private void OnEnable()
        {
            ScreenController.ScreenTypeChanged_Event += OnScreenTypeChanged;
        }

        private void OnDisable()
        {
            ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChanged;
        }

        private void UpdateFinalScale()
        {
            OnScreenTypeChanged(SSingleton<ScreenController>.I.ScreenType);
        }

        private void OnScreenTypeChanged(ScreenType type)
        {
            // Example: a Bear on a vertical screen gets 0.37 × 0.59 ≈ 0.218 on each axis; an
            // unlisted goal type keeps Vector3.one × multiplier.
            _finalGoalScale = FinalScaleByGoalType(_goalType, Vector3.one) * FinalScaleMultiplier;
            // Endpoints are refreshed a frame later, so the flight uses this object's position and
            // the goals object's position as they stand then.
            DeferredRun.RunNextFrame_s(() =>
            {
                movePosition.UpdateStartPosition(transform.position);
                movePosition.UpdateTargetPosition(SingleScript<SceneGuiGame>.Instance.GoalsEffectObject.position);
            });
        }

        public void InitBearEffect(Vector3 beginpos, float scale, bool isVertical)
        {
            transform.position = beginpos;
            transform.localScale *= scale;
            InitEffect(GoalInfo.GoalType.Bear);
            _goalType = GoalInfo.GoalType.Bear;
            
            // In a horizontal layout the animator child is turned 270 degrees on Z and plays the
            // rotating clip instead of the upright one.
            _animator.transform.localRotation = Quaternion.Euler(0f, 0f, isVertical ? 0f : 270f);
            _animator.Play(isVertical ? "rabbit_animation" : "rabbit_rotating");
        }


        public void InitBottleEffect(ItemType bottleItemType, bool fly, bool decreaseGoalCounter)
        {
            // Set before InitEffect because Deinit resets it to true; ShowAnimationEnded reads it
            // once the child animation finishes.
            _needFly = fly;
            InitEffect(GoalInfo.GoalType.Bottle, decreaseGoalCounter);
            // Takes the first matching component, inactive ones included, and gives it the
            // bottle's item type.
            ItemTypeDependedSpriteEffectController sc = _currentEffect.GetComponentsInChildren<ItemTypeDependedSpriteEffectController>(true)[0];
            sc.Init(bottleItemType);
            
            DeferredRun.Run(() =>
            {
                _animator.SetBool("Fly", _needFly);
            });
        }

        public void InitEffect(GoalInfo.GoalType goalType, bool decreaseGoalCounter = true, global::System.Action finishedAct = null)
        {
            _goalType = goalType;
            _shouldDecreaseGoalCounter = decreaseGoalCounter;
            // RabbitEffect is both the Bear mapping and the fallback for any goal type not listed
            // below.
            EffectType type = EffectType.RabbitEffect;
            switch (goalType)
            {
                case GoalInfo.GoalType.Bear:
                    type = EffectType.RabbitEffect;
                    break;
                case GoalInfo.GoalType.HoneyBear:
                    type = EffectType.HoneyBearFree;
                    break;
                case GoalInfo.GoalType.Bottle:
                    type = EffectType.BottleMatched;
                    break;
                case GoalInfo.GoalType.Bubble:
                    type = EffectType.LaddyBugEffect;
                    break;
            }

            // Counts the goal as collected in the level stats as soon as the effect starts, before
            // any flight or counter decrease.
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(goalType, ref SSingleton<QuestsLevelStatsCounter>.I.collectedGoals, 1);
			
            _currentEffect = SingleScript<EffectsCreator>.I.InstantiateEffect(type);
            // The child is reparented and its local transform reset so it sits exactly on this
            // object, unrotated and at unit scale.
            _currentEffect.parent = transform;
            _currentEffect.localPosition = Vector3.zero;
            _currentEffect.rotation = Quaternion.identity;
            _currentEffect.localScale = Vector3.one;
            _childEffect = _currentEffect.GetComponent<BaseEffect>();
            _childEffect.Init(float.MaxValue);
            // Only the first Animator under the child, inactive ones included, drives the "Inited"
            // and "Fly" parameters and the finish callback.
            _animator = _currentEffect.GetComponentsInChildren<Animator>(true)[0];
            EffectController effectController = _animator.GetComponent<EffectController>();
            effectController.Init(float.MaxValue);
            // The caller's callback, if any, runs before ShowAnimationEnded starts the flight or
            // the removal.
            effectController.AssociateFinishedAction(() =>
            {
                if (finishedAct != null)
                {
                    finishedAct();
                }
                ShowAnimationEnded();
            });
            // The "Inited" parameter is set through DeferredRun rather than right away.
            DeferredRun.Run(() =>
            {
                _animator.SetBool("Inited", true);
            });
        }

        public void ShowAnimationEnded()
        {
            if (_needFly)
            {
                SoundController.PlaySound(AudioClipName.goal_start_fly);
                // Bear ends tilted to -6.5 degrees and HoneyBear to 25 degrees on Z; other types
                // keep their current rotation.
                Quaternion finalRotation = FinalRotationByGoalType(_goalType, transform.rotation);
                // Recomputes _finalGoalScale for the current screen type and schedules fresh
                // flight endpoints before the move starts.
                UpdateFinalScale();

                Vector3 finalScale = SingleScript<SceneGuiGame>.Instance.GoalsEffectObject.position;
                // Moves from the current position to the goals object over FLY_TO_GOALS_TIME (0.8
                // s), blending rotation; the callback runs on arrival.
                movePosition.MovePositionByCurveTo(transform.position, finalScale, transform.rotation, finalRotation, () =>
                {
                    SoundController.PlaySound(AudioClipName.goal_arrived);
                    if (_shouldDecreaseGoalCounter)
                    {
                        SingleScript<Board>.Instance.DecreaseGoalCounter();
                    }
                   
                    // The end effect is spawned one unit lower in Z than this object's position.
                    SingleScript<Board>.Instance.GoalEndEffect(transform.position + new Vector3(0, 0, -1));
                    _childEffect.Deinit();
                    Deinit();
                }, FLY_TO_GOALS_TIME);
                
                Vector3 scale = transform.localScale;
                // The scale coroutine starts only when the X scale is not exactly 1, so an effect
                // already at unit X scale keeps its size during the flight.
                if (!scale.x.Equals(1f))
                {
                    StartCoroutine(ScaleToDefaultScale(FLY_TO_GOALS_TIME));
                }
            }
            else
            {
                _childEffect.Deinit();
                Deinit();
            }

        }

        /// <summary>
        /// Each frame lerps from the starting scale toward _finalGoalScale by elapsed/total time,
        /// then sets the scale to one when time runs out.
        /// </summary>
        private IEnumerator ScaleToDefaultScale(float time)
        {
            float past = 0;
            Vector3 sourceScale = transform.localScale;
            while (past < time)
            {
                transform.localScale = Vector3.Lerp(sourceScale, _finalGoalScale, past/time);
                past += Time.deltaTime;
                yield return null;
            }
            transform.localScale = Vector3.one;
        }

        public override void Deinit()
        {
            base.Deinit();
            // Restores the flying default after the base teardown, so the next Init on this
            // instance does not inherit a bottle's no-fly setting.
            _needFly = true;
        }


        private Vector3 FinalScaleByGoalType(GoalInfo.GoalType type, Vector3 defaultValue)
        {
            switch (type)
            {
                case GoalInfo.GoalType.Bear: return Vector3.one * BEAR_FINAL_SCALE;
                case GoalInfo.GoalType.HoneyBear: return Vector3.one * BEE_FINAL_SCALE;
                case GoalInfo.GoalType.Bubble: return Vector3.one * LADDY_BUG_FINAL_SCALE;
                case GoalInfo.GoalType.Bottle: return Vector3.one * BOTTLE_FINAL_SCALE;
                // Goal types without a listed scale fall back to the value passed in, which
                // OnScreenTypeChanged gives as Vector3.one.
                default: return defaultValue;
            }
        }

        private Quaternion FinalRotationByGoalType(GoalInfo.GoalType type, Quaternion defaultValue)
        {
            switch (type)
            {
                case GoalInfo.GoalType.Bear: return Quaternion.Euler(0f, 0f, BEAR_FINAL_ROTATION);
                case GoalInfo.GoalType.HoneyBear: return Quaternion.Euler(0f, 0f, BEE_FINAL_ROTATION);
            }
	        // Reached for every goal type other than Bear and HoneyBear.
	        return defaultValue;
        }
    }
}

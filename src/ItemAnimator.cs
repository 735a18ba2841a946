/*
 * Plays named states on a sprite Animator and keeps the Animator enabled only while something is
 * playing. Every play increments _playVersion. The StoppedCallback animation event disables the
 * Animator 0.1 s later, but only if no newer play has started in the meantime, so a fresh
 * animation is never cut off. The lengths of the downscale and upscale clips are cached once in
 * statics shared by all instances, and they set the timing of the recolor sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemAnimator : MonoBehaviour
{
    private const string BIG_BOOM_SQUARE_BOMB_ANIM_NAME = "BigSquareBomb";
    private const string USUAL_SQUARE_BOMB_ANIM_NAME = "SmallSquareBomb";
    private const string WATER_ANIM_NAME = "caps_water";
    private const string WRONG_SWAP_PREFIX = "caps_not_move_";
    private const string PLAY_SUGGESTED_MATCH_ANIM_NAME = "caps{0}_hint_{1}";
    private const string SUGGESTED_MATCH_ADDITIONAL_ITEMS_ANIM_NAME = "caps3_hint";
    [SerializeField] private Animator _spriteAnimator;
    /// <summary>
    /// Incremented on every play. StoppedCallback compares against it to ignore stops from
    /// animations that have since been superseded.
    /// </summary>
    private int _playVersion;

    /// <summary>
    /// Maps the number of turns to a deformation clip: 0–1 small, 2–3 medium2, 4–5 medium1 and 6–8
    /// big. Larger counts are clamped to 8 in AnimateDeformation.
    /// </summary>
    private static readonly Dictionary<int, string> ItemAnimationDependOnAcceleration = new Dictionary<int, string>
    {
        { 0, "caps_small" },
        { 1, "caps_small" },
        { 2, "caps_medium2" },
        { 3, "caps_medium2" },
        { 4, "caps_medium1" },
        { 5, "caps_medium1" },
        { 6, "caps_big" },
        { 7, "caps_big" },
        { 8, "caps_big" }
    };


    /// <summary>
    /// Static, so the lengths read by the first instance's Awake are reused by every later item.
    /// </summary>
    private static float? upscaleAnimationLength;
    private static float? downscaleAnimationLength;

    private void Awake()
    {
        if (upscaleAnimationLength == null)
        {
            upscaleAnimationLength = _spriteAnimator.GetAnimationClipLength("caps_upscale");
        }

        if (downscaleAnimationLength == null)
        {
            downscaleAnimationLength = _spriteAnimator.GetAnimationClipLength("caps_downscale");
        }
    }

    void Start()
    {
        _spriteAnimator.enabled = false;
    }

    /// <summary>
    /// For item 3 and a direction that maps to Left, the state name is caps3_hint_left.
    /// </summary>
    public void PlaySuggestedMatchAnimation(Vector3 direction, int item)
    {
        var dir = direction.ToExtendedDirection().ToDirection().ToString().ToLower();
        string animationName = string.Format(PLAY_SUGGESTED_MATCH_ANIM_NAME, item, dir);
        
        PlayAnimation(animationName);
    }

    public void PlaySuggestedMatchAnimation()
    {
        PlayAnimation(SUGGESTED_MATCH_ADDITIONAL_ITEMS_ANIM_NAME);
    }

    public void AnimateWater()
    {
        PlayAnimation(WATER_ANIM_NAME);
    }

    public void AnimateSqureBomb(bool isBigBoom)
    {
        string animationName = isBigBoom ? BIG_BOOM_SQUARE_BOMB_ANIM_NAME : USUAL_SQUARE_BOMB_ANIM_NAME;
        PlayAnimation(animationName);
    }

    /// <summary>
    /// Runs as a chain: wait for delay, play the downscale, change the color once the downscale has
    /// finished, play the upscale, and call finish after the upscale's length. The call is logged
    /// and dropped if the lengths were never cached.
    /// </summary>
    public void RecolorAnimation(float delay, Action changeColor, Action finish)
    {
        if (downscaleAnimationLength == null || upscaleAnimationLength == null)
        {
            Debug.LogError("Anim lengths not defined");
            return;
        }

        DeferredRun.Run(delay, () =>
        {
            PlayAnimation("caps_downscale");
            DeferredRun.Run(downscaleAnimationLength.Value, () =>
            {
                changeColor();
                PlayAnimation("caps_upscale");

                if (finish != null)
                {
                    DeferredRun.Run(upscaleAnimationLength.Value, finish);
                }

            });
        });
    }

    public void AnimateDeformation(int accelerationFactor, ExtendedDirection? lastDirection)
    {
        // Clamps the count into the range 0–8: 5 gives caps_medium1, and with RightUp the name
        // becomes caps_medium1_up_right. Down adds no suffix.
        string anim = ItemAnimationDependOnAcceleration[Mathf.Max(Mathf.Min(accelerationFactor, ItemAnimationDependOnAcceleration.Count - 1), 0)];

        if (lastDirection != null)
        {
            switch (lastDirection)
            {
                case ExtendedDirection.Left:
                case ExtendedDirection.Right:
                case ExtendedDirection.Up:
                    anim += "_" + lastDirection.ToString().ToLower();
                    break;
                case ExtendedDirection.Down:
                    anim += "";
                    break;
                case ExtendedDirection.LeftUp:
                    anim += "_up_left";
                    break;
                case ExtendedDirection.RightUp:
                    anim += "_up_right";
                    break;
                case ExtendedDirection.LeftDown:
                    anim += "_down_left";
                    break;
                case ExtendedDirection.RightDown:
                    anim += "_down_right";
                    break;
            }
        }

        if (!string.IsNullOrEmpty(anim))
        {
            PlayAnimation(anim);
        }
    }

    public void AnimateCantSwipe(Direction direction, Action callback)
    {
        var anim = WRONG_SWAP_PREFIX + direction.ToString().ToLower();
        _playVersion++;
        _spriteAnimator.enabled = true;
        // Plays from the start on layer 1 and calls callback once the clip's length has elapsed.
        _spriteAnimator.Play(anim, 1, 0);
        var length = _spriteAnimator.GetAnimationClipLength(anim);
        DeferredRun.Run(length, callback);
    }

    public void StopAnimation()
    {
        if (_spriteAnimator != null)
        {
            _spriteAnimator.SetTrigger("Stop");
        }
    }

    /// <summary>
    /// Plays the clip and fires the Stop trigger after the clip's length.
    /// </summary>
    private void PlayAnimationOnce(string animationName)
    {
        PlayAnimation(animationName);
        var length = _spriteAnimator.GetAnimationClipLength(animationName);
        DeferredRun.Run(length, StopAnimation);
    }

    private void PlayAnimation(string animationName)
    {
        _playVersion++;
        _spriteAnimator.enabled = true;
        _spriteAnimator.Play(animationName);
    }

    [AnimationEvent]
    public void StoppedCallback()
    {
        // Captures the current version so that a play started within the next 0.1 s keeps the
        // Animator enabled.
        var version = _playVersion;
        DeferredRun.Run(0.1f, () =>
        {
            if (version == _playVersion)
            {
                _spriteAnimator.enabled = false;
            }
        });
    }
}

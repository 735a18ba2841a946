/*
 * Plays a ladybug idle hint by sampling an animation clip onto the target item's visual each
 * frame. It calls AnimationEnded once the clip's length is reached. The item's rotation is reset
 * on Init and on Deinit.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class IdleLadybugEffect : IdleEffect
    {
        [SerializeField] AnimationClip clip;

        float animTime;

        Quaternion _startRotation = Quaternion.identity;
        
        public override void Init(float deinitDelay)
        {
            base.Init(deinitDelay);
            animTime = 0;
            target.ItemVisual.ui.localRotation = _startRotation;
        }

        public override void Update()
        {
            base.Update();

            if (target.ItemVisual.ui != null)
                clip.SampleAnimation(target.ItemVisual.ui.gameObject, Mathf.Clamp(animTime, 0, clip.length));

            animTime += Time.deltaTime;
            if (animTime >= clip.length)
            {
                // Pinned at the clip length, so the last pose is sampled again.
                animTime = clip.length;
                AnimationEnded();
            }
        }

        public override void Deinit()
        {
            if (target != null)
                target.ItemVisual.ui.localRotation = _startRotation;
            base.Deinit();
        }
    }
}

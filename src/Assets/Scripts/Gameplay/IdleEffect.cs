/*
 * Base effect holding a target item and a one-shot callback that AnimationEnded runs and then
 * clears, so it fires once.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class IdleEffect : BaseEffect
    {
        public Item target;

        public global::System.Action finishedCallback;
        
        protected virtual void AnimationEnded()
        {
            if (finishedCallback != null)
            {
                finishedCallback();
                finishedCallback = null;
            }
        }
    }
}

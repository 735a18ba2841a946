// Stand-in for UnityEngine's RuntimeAnimatorController (no animation assets here): the clips an Animator's controller holds.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _animationClips = new AnimationClip[0];

        /// <summary>
        /// Empty for a blank controller; settable here because no controller asset is read to fill it.
        /// </summary>
        public AnimationClip[] animationClips
        {
            get { return _animationClips; }
            set { _animationClips = value ?? new AnimationClip[0]; }
        }
    }
}

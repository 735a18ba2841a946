// Stand-in for UnityEngine's AnimationClip (no animation assets here): a named clip with a length and no curves.
using System;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;

        public string functionName;
    }

    public sealed class AnimationClip : Motion
    {
        private float _length;

        /// <summary>
        /// Seconds; 0 for a blank clip. Settable here because no clip asset is read to give it.
        /// </summary>
        public float length
        {
            get { return _length; }
            set { _length = value; }
        }

        // The events of the clip: at each one's time the animator playing it calls the named method on its object.
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        /// <summary>
        /// Puts go in the pose the clip has at time. A clip here carries no curves, so no property of go changes.
        /// </summary>
        public void SampleAnimation(GameObject go, float time)
        {
            if (go == null)
            {
                throw new ArgumentNullException("go");
            }
        }
    }
}

// Stand-in for UnityEngine's AudioClip (no audio assets here): a named clip with a length and no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float _length;

        /// <summary>
        /// Seconds; 0 for a blank clip. Settable here because no sound file is read to give it.
        /// </summary>
        public float length
        {
            get { return _length; }
            set { _length = value; }
        }
    }
}

// Stand-in for UnityEngine's AudioSource (no audio device here): holds its settings and plays for as long as its clip lasts, silently.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _started;
        private float _startTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool ignoreListenerVolume { get; set; }

        public int priority { get; set; } = 128;

        public float dopplerLevel { get; set; } = 1f;

        /// <summary>
        /// Kept within 0..1, as Unity does.
        /// </summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// True from Play() until Stop(), or until the clip's length has passed by Time.time unless it loops.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!_started || clip == null)
                {
                    return false;
                }
                return loop || Time.time - _startTime < clip.length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _started = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _started = false;
        }
    }
}

// Stand-in for UnityEngine's Animator (nothing animates here): keeps its parameters, its controller and the state it was last told to play.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private int _stateHash;
        private int _playCount;

        public Animator()
        {
            // An animator in a scene or prefab comes with its controller; a blank one has no clips.
            runtimeAnimatorController = new RuntimeAnimatorController();
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// True once the animator has a controller and is enabled on an active object.
        /// </summary>
        public bool isInitialized
        {
            get { return runtimeAnimatorController != null && isActiveAndEnabled; }
        }

        /// <summary>
        /// Unity's name hash: the CRC-32 of the name's UTF-8 bytes.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _stateHash = stateNameHash;
            _playCount++;
            if (runtimeAnimatorController == null)
            {
                return;
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && StringToHash(clip.name) == stateNameHash)
                {
                    int play = _playCount;
                    foreach (AnimationEvent e in clip.events)
                    {
                        // The event fires while this state still plays on a live animator.
                        Engine.At(Time.time + e.time, () =>
                        {
                            if (this != null && play == _playCount && isActiveAndEnabled)
                            {
                                gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The state last played; its length is that of the controller's clip of the same name (0 when there is none).
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = 0f;
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip != null && StringToHash(clip.name) == _stateHash)
                    {
                        length = clip.length;
                        break;
                    }
                }
            }
            return new AnimatorStateInfo(length);
        }

        public void SetTrigger(string name)
        {
            _bools[StringToHash(name)] = true;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        public bool GetBool(int id)
        {
            bool value;
            return _bools.TryGetValue(id, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            _ints[StringToHash(name)] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            _floats[id] = value;
        }

        public float GetFloat(int id)
        {
            float value;
            return _floats.TryGetValue(id, out value) ? value : 0f;
        }
    }
}

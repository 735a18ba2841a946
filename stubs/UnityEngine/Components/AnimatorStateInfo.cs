// Stand-in for UnityEngine's AnimatorStateInfo (nothing animates here): the state an Animator reports.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly float _length;

        internal AnimatorStateInfo(float length)
        {
            _length = length;
        }

        public float length
        {
            get { return _length; }
        }
    }
}

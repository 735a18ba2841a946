// Stand-in for UnityEngine's CanvasGroup (no renderer here): holds the group's alpha.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        /// <summary>
        /// Kept within 0..1, as Unity does.
        /// </summary>
        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }
}

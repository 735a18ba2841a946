// Stand-in for UnityEngine.UI's GridLayoutGroup (no engine here): holds the constrained column or row count (at least 1).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected int m_ConstraintCount = 2;

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }
}

// Stand-in for UnityEngine.UI's InputField (no engine here): holds the text typed into it.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}

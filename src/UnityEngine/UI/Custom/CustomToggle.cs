namespace UnityEngine.UI.Custom
{
    /// <summary>
    /// A toggle whose state code can set, with or without raising onValueChanged.
    /// </summary>
    public class CustomToggle : Toggle
    {
        public new void Set(bool value, bool sendCallback = true)
        {
            base.Set(value, sendCallback);
        }
    }
}

namespace UnityEngine.UI.Custom
{
    /// <summary>
    /// A slider whose value code can set, with or without raising onValueChanged.
    /// </summary>
    public class CustomSlider : Slider
    {
        public new void Set(float input, bool sendCallback = true)
        {
            base.Set(input, sendCallback);
        }
    }
}

// Stand-in for UnityEngine's Resolution (no engine here): a screen size in pixels.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }
}

// Stand-in for UnityEngine's Screen (no engine here): a portrait phone of 1080x1920 pixels; settings are stored, and turning to landscape swaps width and height.
namespace UnityEngine
{
    public sealed class Screen
    {
        private const int NativeShortSide = 1080;
        private const int NativeLongSide = 1920;

        /// <summary>
        /// These are fixed starting numbers where Unity reports the real window size. In this stub,
        /// only SetResolution and the orientation setter ever change them.
        /// </summary>
        private static int currentWidth = NativeShortSide;
        private static int currentHeight = NativeLongSide;
        private static ScreenOrientation currentOrientation = ScreenOrientation.Portrait;

        public static int width
        {
            get { return currentWidth; }
        }

        public static int height
        {
            get { return currentHeight; }
        }

        public static bool fullScreen { get; set; } = true;

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        // The display's own size in its current orientation (SetResolution does not change it).
        public static Resolution currentResolution
        {
            get
            {
                Resolution resolution = new Resolution();
                resolution.width = IsPortrait(currentOrientation) ? NativeShortSide : NativeLongSide;
                resolution.height = IsPortrait(currentOrientation) ? NativeLongSide : NativeShortSide;
                return resolution;
            }
        }

        // Reads back the orientation the screen is in; AutoRotation follows the device, which is held upright.
        public static ScreenOrientation orientation
        {
            get { return currentOrientation; }
            set
            {
                ScreenOrientation next = value == ScreenOrientation.AutoRotation ? FromDevice(Input.deviceOrientation) : value;
                if (IsPortrait(next) != IsPortrait(currentOrientation))
                {
                    int oldWidth = currentWidth;
                    currentWidth = currentHeight;
                    currentHeight = oldWidth;
                }
                currentOrientation = next;
            }
        }

        /// <summary>
        /// Here the new size takes effect at once. In Unity the switch happens only when the
        /// current frame is finished, so width and height read later in the same frame still give
        /// the old size.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentWidth = width;
            currentHeight = height;
            fullScreen = fullscreen;
        }

        private static bool IsPortrait(ScreenOrientation value)
        {
            return value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
        }

        private static ScreenOrientation FromDevice(DeviceOrientation device)
        {
            switch (device)
            {
                case DeviceOrientation.Portrait: return ScreenOrientation.Portrait;
                case DeviceOrientation.PortraitUpsideDown: return ScreenOrientation.PortraitUpsideDown;
                case DeviceOrientation.LandscapeLeft: return ScreenOrientation.LandscapeLeft;
                case DeviceOrientation.LandscapeRight: return ScreenOrientation.LandscapeRight;
                default: return currentOrientation;
            }
        }
    }
}

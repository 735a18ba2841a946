// Stand-in for the AWS SDK's Amazon.Util.Internal.AmazonHookedPlatformInfo: device and app details given to the analytics.
namespace Amazon.Util.Internal
{
    public class AmazonHookedPlatformInfo
    {
        private static AmazonHookedPlatformInfo _instance;

        public static AmazonHookedPlatformInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AmazonHookedPlatformInfo();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Null here until code sets it, as are the other properties; the SDK fills them from the
        /// device.
        /// </summary>
        public string Platform { get; set; }

        public string PlatformVersion { get; set; }

        public string Model { get; set; }

        public string Make { get; set; }

        public string Locale { get; set; }

        public string Title { get; set; }

        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public string VersionCode { get; set; }
    }
}

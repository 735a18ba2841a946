// Stand-in for the AWS SDK's Amazon.RegionEndpoint: a named AWS region.
namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        private readonly string _systemName;

        private RegionEndpoint(string systemName)
        {
            _systemName = systemName;
        }

        public string SystemName
        {
            get
            {
                return _systemName;
            }
        }
    }
}

// Stand-in for the AWS SDK's Amazon.CognitoIdentity.CognitoAWSCredentials: the identity pool and region to sign in with.
namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        private readonly string _identityPoolId;
        private readonly RegionEndpoint _region;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            _identityPoolId = identityPoolId;
            _region = region;
        }

        public string IdentityPoolId
        {
            get
            {
                return _identityPoolId;
            }
        }

        public RegionEndpoint Region
        {
            get
            {
                return _region;
            }
        }
    }
}

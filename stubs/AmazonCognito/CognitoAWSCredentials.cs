// Stand-in for Amazon Cognito (Amazon.CognitoIdentity, not served on NuGet): the identity pool's
// credentials are handed on to the SDK's credentials from the environment.
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        public string IdentityPoolId { get; }

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }

        public override ImmutableCredentials GetCredentials()
        {
            return new EnvironmentVariablesAWSCredentials().GetCredentials();
        }
    }
}

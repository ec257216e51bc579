// Stand-in for AWSSDK.CognitoIdentity (not served here): identity pool credentials, accepted but never fetched.
using System;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    /// <summary>
    /// Credentials of an identity pool. There is no identity service here, so nothing can be
    /// fetched; the Pinpoint stand-in does not sign and never asks.
    /// </summary>
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }

        public string IdentityPoolId { get; }

        public override ImmutableCredentials GetCredentials()
        {
            throw new NotSupportedException("No Cognito identity service is available to issue credentials.");
        }
    }
}

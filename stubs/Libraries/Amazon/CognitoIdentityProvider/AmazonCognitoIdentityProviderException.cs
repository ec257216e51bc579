// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): base of the user pool errors.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider
{
    /// <summary>
    /// An error answered by the user pool.
    /// </summary>
    public class AmazonCognitoIdentityProviderException : AmazonServiceException
    {
        public AmazonCognitoIdentityProviderException(string message)
            : base(message)
        {
        }
    }
}

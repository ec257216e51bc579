// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the password or token is rejected.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the password or token is rejected.
    /// </summary>
    public class NotAuthorizedException : AmazonCognitoIdentityProviderException
    {
        public NotAuthorizedException(string message)
            : base(message)
        {
        }
    }
}

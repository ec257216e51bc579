// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the confirmation code is wrong or used.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the confirmation code is wrong or used.
    /// </summary>
    public class ExpiredCodeException : AmazonCognitoIdentityProviderException
    {
        public ExpiredCodeException(string message)
            : base(message)
        {
        }
    }
}

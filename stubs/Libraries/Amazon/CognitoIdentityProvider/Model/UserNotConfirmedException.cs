// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the user has not confirmed the sign-up.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the user has not confirmed the sign-up.
    /// </summary>
    public class UserNotConfirmedException : AmazonCognitoIdentityProviderException
    {
        public UserNotConfirmedException(string message)
            : base(message)
        {
        }
    }
}

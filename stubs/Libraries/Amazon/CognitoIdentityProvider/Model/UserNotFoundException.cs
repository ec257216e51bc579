// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the user name is unknown.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the user name is unknown.
    /// </summary>
    public class UserNotFoundException : AmazonCognitoIdentityProviderException
    {
        public UserNotFoundException(string message)
            : base(message)
        {
        }
    }
}

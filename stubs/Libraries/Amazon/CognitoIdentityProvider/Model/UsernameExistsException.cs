// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the user name is taken.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the user name is taken.
    /// </summary>
    public class UsernameExistsException : AmazonCognitoIdentityProviderException
    {
        public UsernameExistsException(string message)
            : base(message)
        {
        }
    }
}

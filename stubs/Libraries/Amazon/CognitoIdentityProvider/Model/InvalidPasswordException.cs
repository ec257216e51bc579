// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the password breaks the pool's policy.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the password breaks the pool's policy.
    /// </summary>
    public class InvalidPasswordException : AmazonCognitoIdentityProviderException
    {
        public InvalidPasswordException(string message)
            : base(message)
        {
        }
    }
}

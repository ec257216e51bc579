// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when a parameter is not valid for the user's state.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when a parameter is not valid for the user's state.
    /// </summary>
    public class InvalidParameterException : AmazonCognitoIdentityProviderException
    {
        public InvalidParameterException(string message)
            : base(message)
        {
        }
    }
}

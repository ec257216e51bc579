// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): error answered when the confirmation code does not match.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Thrown when the confirmation code does not match.
    /// </summary>
    public class CodeMismatchException : AmazonCognitoIdentityProviderException
    {
        public CodeMismatchException(string message)
            : base(message)
        {
        }
    }
}

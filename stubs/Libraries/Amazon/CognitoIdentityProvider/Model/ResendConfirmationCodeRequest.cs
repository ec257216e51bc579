// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ResendConfirmationCode body.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Asks for the sign-up confirmation to be sent again.
    /// </summary>
    public class ResendConfirmationCodeRequest
    {
        public string ClientId { get; set; }

        public string Username { get; set; }
    }
}

// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ForgotPassword body.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Starts a password reset.
    /// </summary>
    public class ForgotPasswordRequest
    {
        public string ClientId { get; set; }

        public string Username { get; set; }
    }
}

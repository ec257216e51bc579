// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ConfirmForgotPassword body.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Sets a new password with the reset code.
    /// </summary>
    public class ConfirmForgotPasswordRequest
    {
        public string ClientId { get; set; }

        public string Username { get; set; }

        public string ConfirmationCode { get; set; }

        public string Password { get; set; }
    }
}

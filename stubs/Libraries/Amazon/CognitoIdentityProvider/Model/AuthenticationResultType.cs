// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): the tokens of a sign-in.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// The tokens a successful sign-in or refresh returns.
    /// </summary>
    public class AuthenticationResultType
    {
        public string AccessToken { get; set; }

        public string IdToken { get; set; }

        public string RefreshToken { get; set; }

        public int ExpiresIn { get; set; }

        public string TokenType { get; set; }
    }
}

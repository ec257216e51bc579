// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): input of a token refresh.
using Amazon.CognitoIdentityProvider;

namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// The flow used to refresh the tokens.
    /// </summary>
    public class InitiateRefreshTokenAuthRequest
    {
        public AuthFlowType AuthFlowType { get; set; }
    }
}

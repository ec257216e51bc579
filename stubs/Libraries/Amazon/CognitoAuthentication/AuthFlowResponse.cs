// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): the outcome of a sign-in flow.
using Amazon.CognitoIdentityProvider.Model;

namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// The session ID and, when the flow finished, the tokens.
    /// </summary>
    public class AuthFlowResponse
    {
        public AuthFlowResponse(string sessionID, AuthenticationResultType authenticationResult)
        {
            SessionID = sessionID;
            AuthenticationResult = authenticationResult;
        }

        public string SessionID { get; }

        public AuthenticationResultType AuthenticationResult { get; }
    }
}

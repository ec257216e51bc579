// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): a user who signs in, refreshes tokens and reads its details.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.CognitoIdentityProvider;
using Amazon.CognitoIdentityProvider.Model;

namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// A user of a pool. SRP is not reproduced: a sign-in sends the password with USER_PASSWORD_AUTH.
    /// A successful flow stores its tokens in SessionTokens.
    /// </summary>
    public class CognitoUser
    {
        private readonly IAmazonCognitoIdentityProvider _provider;

        public CognitoUser(string userID, string clientID, CognitoUserPool pool, IAmazonCognitoIdentityProvider provider, string clientSecret = null, string status = null, string username = null, Dictionary<string, string> attributes = null)
        {
            UserID = userID;
            ClientID = clientID;
            UserPool = pool;
            _provider = provider;
        }

        public string UserID { get; }

        public string ClientID { get; }

        public CognitoUserPool UserPool { get; }

        public CognitoUserSession SessionTokens { get; set; }

        public Task<AuthFlowResponse> StartWithSrpAuthAsync(InitiateSrpAuthRequest srpRequest)
        {
            return AuthenticateAsync(AuthFlowType.USER_PASSWORD_AUTH, new Dictionary<string, string>
            {
                { "USERNAME", UserID },
                { "PASSWORD", srpRequest.Password }
            });
        }

        /// <summary>
        /// Needs a session that has not expired; the refresh token is kept when none comes back.
        /// </summary>
        public Task<AuthFlowResponse> StartWithRefreshTokenAuthAsync(InitiateRefreshTokenAuthRequest refreshTokenRequest)
        {
            EnsureSession();
            return AuthenticateAsync(refreshTokenRequest.AuthFlowType, new Dictionary<string, string>
            {
                { "REFRESH_TOKEN", SessionTokens.RefreshToken }
            });
        }

        public Task<GetUserResponse> GetUserDetailsAsync()
        {
            EnsureSession();
            return _provider.GetUserAsync(new GetUserRequest { AccessToken = SessionTokens.AccessToken });
        }

        private async Task<AuthFlowResponse> AuthenticateAsync(AuthFlowType flow, Dictionary<string, string> parameters)
        {
            var response = await _provider.InitiateAuthAsync(new InitiateAuthRequest
            {
                AuthFlow = flow,
                ClientId = ClientID,
                AuthParameters = parameters
            }).ConfigureAwait(false);

            var result = response.AuthenticationResult;
            if (result != null)
            {
                var issued = DateTime.Now;
                SessionTokens = new CognitoUserSession(result.IdToken, result.AccessToken, result.RefreshToken ?? SessionTokens?.RefreshToken, issued, issued.AddSeconds(result.ExpiresIn));
            }

            return new AuthFlowResponse(response.Session, result);
        }

        private void EnsureSession()
        {
            if (SessionTokens == null || !SessionTokens.IsValid())
            {
                throw new NotAuthorizedException("User is not authenticated.");
            }
        }
    }
}

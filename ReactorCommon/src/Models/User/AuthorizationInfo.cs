/*
 * Keeps a read-only set of Cognito tokens together with the signed-in email, session id and token
 * times.
 */
using System;
using Amazon.Extensions.CognitoAuthentication;

namespace Reactor.Common.Models.User
{
    public class AuthorizationInfo
    {
        public AuthorizationInfo(string email, string accessToken, string refreshToken, string idToken, bool keepSignIn, string sessionId, DateTime expires, DateTime tokenIssued)
        {
            Email = email;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            IdToken = idToken;
            KeepSignIn = keepSignIn;
            SessionId = sessionId;
            Expires = expires;
            TokenIssued = tokenIssued;
        }

        public string Email { get; }

        public bool KeepSignIn { get; }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public string IdToken { get; }

        public string SessionId { get; }

        public DateTime Expires { get; }

        public DateTime TokenIssued { get; }

        /// <summary>
        /// Builds the header value from the ID token, not the access token, with a lower-case
        /// bearer prefix.
        /// </summary>
        public string AuthorizationToken => $"bearer {IdToken}";

        /// <summary>
        /// Creates a new CognitoUserSession on each read from the stored ID, access and refresh
        /// tokens and the issue and expiry times.
        /// </summary>
        public CognitoUserSession GetCognitoUserSession => new CognitoUserSession(IdToken, AccessToken, RefreshToken, TokenIssued, Expires);
    }
}

// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): a user's tokens and their times.
using System;

namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// The tokens of a sign-in with the time they were issued and the time they expire.
    /// </summary>
    public class CognitoUserSession
    {
        public CognitoUserSession(string idToken, string accessToken, string refreshToken, DateTime issuedTime, DateTime expirationTime)
        {
            IdToken = idToken;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            IssuedTime = issuedTime;
            ExpirationTime = expirationTime;
        }

        public string IdToken { get; }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public DateTime IssuedTime { get; }

        public DateTime ExpirationTime { get; }

        /// <summary>
        /// True while the expiration time lies ahead.
        /// </summary>
        public bool IsValid()
        {
            return ExpirationTime > DateTime.Now;
        }
    }
}

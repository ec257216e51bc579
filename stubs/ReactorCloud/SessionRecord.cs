// Stand-in for Cognito (not served here): the tokens of one sign-in.
using System;

namespace ReactorCloud
{
    /// <summary>
    /// Tokens issued by InitiateAuth; the id and access tokens expire, the refresh token does not.
    /// </summary>
    public class SessionRecord
    {
        public string UserId { get; set; }

        public string AccessToken { get; set; }

        public string IdToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime Expires { get; set; }
    }
}

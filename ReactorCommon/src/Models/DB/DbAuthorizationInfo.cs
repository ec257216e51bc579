using Realms;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// Stored Cognito sign-in; dates are kept as sortable ("s") strings.
    /// </summary>
    public class DbAuthorizationInfo : RealmObject
    {
        /// <summary>
        /// Fixed at 1, so the realm holds at most one sign-in and a save updates it.
        /// </summary>
        [PrimaryKey, Preserve]
        public int PrimaryKey { get; private set; } = 1;

        #region properties

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public string AccessToken { get; set; }

        [Preserve]
        public string RefreshToken { get; set; }

        [Preserve]
        public string IdToken { get; set; }

        [Preserve]
        public bool KeepSignIn { get; set; }

        [Preserve]
        public string SessionId { get; set; }

        [Preserve]
        public string ExpiresDateString { get; set; }

        [Preserve]
        public string TokenIssuedDateString { get; set; }

        #endregion
    }
}

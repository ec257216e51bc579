// Stand-in for Cognito and the user service (not served here): a registered user.
using System.Collections.Generic;

namespace ReactorCloud
{
    /// <summary>
    /// A user: sign-in data, Cognito attributes ("custom:firstName", ...) and company profiles.
    /// </summary>
    public class UserRecord
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public bool Confirmed { get; set; }

        public string ConfirmationCode { get; set; }

        public string ResetCode { get; set; }

        public string TimeZone { get; set; }

        public string ActiveProfileId { get; set; }

        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();

        public List<ProfileRecord> Profiles { get; set; } = new List<ProfileRecord>();
    }
}

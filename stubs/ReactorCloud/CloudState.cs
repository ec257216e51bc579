// Stand-in for the Reactor cloud backend and Cognito (not served here): the state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// Everything the cloud knows, seeded from a JSON file; handlers change it under <see cref="Sync"/>.
    /// </summary>
    public class CloudState
    {
        private const string KeyChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        [JsonIgnore]
        public object Sync { get; } = new object();

        /// <summary>Start of the links in mails (the app's deep-link host).</summary>
        public string LinkBase { get; set; } = "https://www.connect.example";

        /// <summary>Lifetime of id and access tokens.</summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        public List<JObject> Countries { get; set; } = new List<JObject>();

        public List<CompanyRecord> Companies { get; set; } = new List<CompanyRecord>();

        public List<UserRecord> Users { get; set; } = new List<UserRecord>();

        public List<JObject> Invitations { get; set; } = new List<JObject>();

        public List<ReactorRecord> Reactors { get; set; } = new List<ReactorRecord>();

        /// <summary>Report definitions: {Version, Reports:[{ReportID, DisplayName, Items}]}.</summary>
        public JObject Reports { get; set; } = new JObject();

        public List<JObject> YieldResults { get; set; } = new List<JObject>();

        /// <summary>Validated report requests by file name.</summary>
        public Dictionary<string, JObject> ReportFiles { get; set; } = new Dictionary<string, JObject>();

        public List<SessionRecord> Sessions { get; set; } = new List<SessionRecord>();

        public HashSet<string> AppTokens { get; set; } = new HashSet<string>();

        /// <summary>Every mail and device message sent, oldest first (also printed).</summary>
        public List<MailRecord> Mails { get; set; } = new List<MailRecord>();

        public static CloudState Load(string path)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return JsonConvert.DeserializeObject<CloudState>(File.ReadAllText(path), settings);
        }

        public UserRecord FindUser(string email)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public CompanyRecord FindCompany(string id)
        {
            return Companies.FirstOrDefault(c => c.Id == id);
        }

        public ReactorRecord FindReactor(string imei)
        {
            return Reactors.FirstOrDefault(r => r.Imei == imei);
        }

        /// <summary>The reactor of an "imei:key" token whose key matches (the read key too if allowed), else null.</summary>
        public ReactorRecord ReactorFromToken(string token, bool allowReadKey)
        {
            var parts = (token ?? string.Empty).Split(new[] { ':' }, 2);
            var reactor = FindReactor(parts[0]);
            if (reactor == null || parts.Length < 2)
            {
                return null;
            }

            return parts[1] == reactor.Key || (allowReadKey && parts[1] == reactor.ReadKey) ? reactor : null;
        }

        /// <summary>The user whose unexpired id (or access) token follows "bearer " in an Authorization header.</summary>
        public UserRecord UserFromAuthorization(string header)
        {
            var token = BearerToken(header);
            var session = Sessions.FirstOrDefault(s => (s.IdToken == token || s.AccessToken == token) && s.Expires > DateTime.UtcNow);
            return session == null ? null : Users.FirstOrDefault(u => u.Id == session.UserId);
        }

        /// <summary>True when the header carries an app token or a valid user token.</summary>
        public bool IsAppOrUserAuthorized(string header)
        {
            return AppTokens.Contains(BearerToken(header)) || UserFromAuthorization(header) != null;
        }

        public ProfileRecord ActiveProfile(UserRecord user)
        {
            return user.Profiles.FirstOrDefault(p => p.ProfileId == user.ActiveProfileId);
        }

        /// <summary>The company of the user's active profile, or null.</summary>
        public CompanyRecord ActiveCompany(UserRecord user)
        {
            var profile = ActiveProfile(user);
            return profile == null ? null : FindCompany(profile.CompanyId);
        }

        public SessionRecord OpenSession(UserRecord user, string refreshToken = null)
        {
            var session = new SessionRecord
            {
                UserId = user.Id,
                AccessToken = "access-" + NewToken(),
                IdToken = "id-" + NewToken(),
                RefreshToken = refreshToken ?? "refresh-" + NewToken(),
                Expires = DateTime.UtcNow + TokenLifetime
            };
            Sessions.Add(session);
            return session;
        }

        /// <summary>Prints a mail and keeps it in <see cref="Mails"/>.</summary>
        public void Send(string to, string subject, string body)
        {
            var mail = new MailRecord { To = to, Subject = subject, Body = body };
            Mails.Add(mail);
            Console.WriteLine(mail);
        }

        public static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string NewCode()
        {
            return RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
        }

        public static string NewDeviceKey()
        {
            return new string(Enumerable.Range(0, 12).Select(i => KeyChars[RandomNumberGenerator.GetInt32(KeyChars.Length)]).ToArray());
        }

        private static string BearerToken(string header)
        {
            var text = header ?? string.Empty;
            var start = text.IndexOf("bearer ", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return null;
            }

            var rest = text.Substring(start + 7);
            var end = rest.IndexOf(',');
            return (end < 0 ? rest : rest.Substring(0, end)).Trim();
        }
    }
}

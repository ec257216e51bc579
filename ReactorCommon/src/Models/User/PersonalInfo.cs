/*
 * Holds a user's personal details and active company profile id as get-only properties that the
 * full constructor sets once.
 */
namespace Reactor.Common.Models.User
{
    public class PersonalInfo
    {
        /// <summary>
        /// Leaves every string null and IsEmailSubscription false; the read-only properties cannot
        /// assign them afterwards.
        /// </summary>
        public PersonalInfo()
        {
        }

        public PersonalInfo(string id, string email, string firstName, string lastName, string language, string country, string phone, string activeCompanyProfileId, bool isEmailSubscription) : this()
        {
            Id = id;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            Language = language;
            Country = country;
            Phone = phone;
            ActiveCompanyProfileId = activeCompanyProfileId;
            IsEmailSubscription = isEmailSubscription;
        }

        public string Id { get; }

        public string Email { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Language { get; }

        public string Country { get; }

        public string Phone { get; }

        public string ActiveCompanyProfileId { get; }

        public bool IsEmailSubscription { get; }
    }
}

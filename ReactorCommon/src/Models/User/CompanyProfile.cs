/*
 * Describes the user's profile in one company, with its status and role; the properties are
 * get-only, so an instance made with the parameterless constructor keeps null ids and names and
 * default enum values.
 */
namespace Reactor.Common.Models.User
{
    public class CompanyProfile
    {
        public CompanyProfile()
        {
        }

        public CompanyProfile(string companyId, string companyName, CompanyStatusType companyStatus, string profileId, RoleType role)
        {
            CompanyId = companyId;
            CompanyName = companyName;
            CompanyStatus = companyStatus;
            ProfileId = profileId;
            Role = role;
        }

        public string CompanyId { get; }

        public string CompanyName { get; }

        public CompanyStatusType CompanyStatus { get; }

        public string ProfileId { get; }

        public RoleType Role { get; }
    }
}

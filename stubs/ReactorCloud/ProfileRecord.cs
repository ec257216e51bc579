// Stand-in for the Reactor cloud backend (not served here): a user's company profile.
namespace ReactorCloud
{
    /// <summary>
    /// One membership of a user: a company (null for the personal profile) and a role.
    /// </summary>
    public class ProfileRecord
    {
        public string ProfileId { get; set; }

        public string CompanyId { get; set; }

        public string Role { get; set; }
    }
}

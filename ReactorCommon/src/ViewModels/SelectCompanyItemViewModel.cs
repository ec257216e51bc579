using Reactor.Common.Models.User;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// A selectable company row titled with the company name; ProfileId is the user's profile in
    /// that company, which is what makes it active.
    /// </summary>
    public class SelectCompanyItemViewModel : BaseSelectItem
    {
        public SelectCompanyItemViewModel(CompanyProfile company) : base(company.CompanyName)
        {
            Id = company.CompanyId;
            ProfileId = company.ProfileId;
        }

        public string Id { get; }

        public string ProfileId { get; }
    }
}

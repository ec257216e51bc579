/*
 * Report input that holds one chosen reactor, shown by its display name and submitted as the
 * device token built from its Imei and DeviceKey; both are null when no reactor is chosen.
 */
using Reactor.Common.Models.Api.Reports;

namespace Reactor.Common.Models.Report.Configurations
{
    public class SingleReactorReportConfiguration : BaseReportConfiguration
    {
        public SingleReactorReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
        }

        public ReactorConfigurationModel SelectedReactor { get; set; }

        public override string DisplayResult => SelectedReactor?.DisplayName;

        public override object ObjectResult
        {
            get
            {
                if (SelectedReactor == null)
                {
                    return null;
                }

                return Infrastructure.AuthorizationHelper.GetDeviceToken(SelectedReactor.Imei, SelectedReactor.DeviceKey);
            }
        }
    }
}

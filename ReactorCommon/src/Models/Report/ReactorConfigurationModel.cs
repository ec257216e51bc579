/*
 * Describes one reactor the user can pick for a report, copying its Imei, display name and device
 * key from the API and adding report access and company details.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api.Reports;

namespace Reactor.Common.Models.Report
{
    public class ReactorConfigurationModel
    {
        public ReactorConfigurationModel(PossibleReactorApi reactorApi, bool hasAccessReport, string companyName)
        {
            Imei = reactorApi.Imei;
            DisplayName = reactorApi.DisplayName;
            DeviceKey = reactorApi.DeviceKey;
            HasAccessReport = hasAccessReport;
            // A null company name is stored as empty text.
            CompanyName = companyName ?? string.Empty;
        }

        public string Imei { get; set; }

        public string DisplayName { get; set; }

        public string DeviceKey { get; set; }

        public bool HasAccessReport { get; }

        public string CompanyName { get; set; }
    }
}

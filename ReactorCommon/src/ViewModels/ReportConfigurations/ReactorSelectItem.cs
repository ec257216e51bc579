/*
 * Selectable reactor entry built from a ReactorConfigurationModel: the display name goes to the
 * base item, and the IMEI and report access are copied.
 */
using Reactor.Common.Models.Report;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ReactorSelectItem : BaseSelectItem
    {
        public string Imei { get; }
        public bool HasAccess { get; }
        public string CompanyName { get; set; }
        public ReactorSelectItem(ReactorConfigurationModel reactorConfigurationModel) : base(reactorConfigurationModel.DisplayName)
        {
            Imei = reactorConfigurationModel.Imei;
            HasAccess = reactorConfigurationModel.HasAccessReport;
            // A null company name becomes empty.
            CompanyName = reactorConfigurationModel.CompanyName ?? string.Empty;
        }
    }
}

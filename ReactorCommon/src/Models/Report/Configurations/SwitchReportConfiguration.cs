/*
 * Report inputs for an on/off switch and for free text; each starts from the API default and
 * exposes the same value for display and for submission.
 */
using System;
using Reactor.Common.Models.Api.Reports;

namespace Reactor.Common.Models.Report.Configurations
{
    public class SwitchReportConfiguration : BaseReportConfiguration
    {
        public SwitchReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            // Convert.ToBoolean gives false for a null default and otherwise accepts only True or
            // False in any letter case; other text, including an empty string, throws.
            Result = Convert.ToBoolean(DefaultValue);
        }

        public bool Result { get; set; }

        public override object ObjectResult => Result;

        public override string DisplayResult => Result.ToString();
    }

    public class TextReportConfiguration : BaseReportConfiguration
    {
        public TextReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            Result = DefaultValue;
            ValidationMessage = reportConfigurationApi.ValidationMessage;
            RegularExpression = reportConfigurationApi.RegularExpression;
        }

        public string Result { get; set; }

        public override string DisplayResult => Result;

        public string ValidationMessage { get; }

        public string RegularExpression { get; }

        public override object ObjectResult => Result;
    }
}

/*
 * Turns each report input definition from the API into a typed configuration that holds a default,
 * optional limits and the user's current answer. The base class copies the shared fields and keeps
 * the default as text, and each subclass then parses that text and the API's Min and Max into its
 * own typed Result and bounds. Every subclass exposes the answer twice: DisplayResult as text for
 * the screen, and ObjectResult as the value to send back. For reactor selections that value is a
 * device token per reactor. Parsing happens in the constructors, so a malformed default or limit
 * throws while the configuration is built.
 */
using System;
using System.Linq;
using Reactor.Common.Enums;
using Reactor.Common.Models.Api.Reports;

namespace Reactor.Common.Models.Report
{
    public class BaseReportConfiguration : IReportConfiguration
    {
        /// <summary>
        /// Starts as true; the API constructor overwrites it with the API's flag, while the
        /// four-argument constructor leaves it true.
        /// </summary>
        public bool Required { get; } = true;

        /// <summary>
        /// DefaultValue becomes the text of the API default, or null when the API gives none;
        /// subclass constructors parse that text after this runs.
        /// </summary>
        public BaseReportConfiguration(ReportConfigurationApi reportConfigurationApi)
        {
            ConfigurationType = reportConfigurationApi.ItemType;
            ItemId = reportConfigurationApi.ItemID;
            DisplayName = reportConfigurationApi.DisplayName;
            DefaultValue = reportConfigurationApi.DefaultValue?.ToString();
            Required = reportConfigurationApi.Required;
        }

        /// <summary>
        /// Builds a configuration from a ready-made display text, with no default and no limits,
        /// and with a null ObjectResult in the base class.
        /// </summary>
        public BaseReportConfiguration(ReportConfigurationType configurationType, string itemId, string displayName, string displayResult)
        {
            ConfigurationType = configurationType;
            ItemId = itemId;
            DisplayName = displayName;
            DisplayResult = displayResult;
        }

        public ReportConfigurationType ConfigurationType { get; }

        public string ItemId { get; }

        public string DisplayName { get; }

        public virtual string DisplayResult { get; }

        public string DefaultValue { get; }

        public virtual object ObjectResult { get; }
    }

    public class DateReportConfiguration : BaseReportConfiguration
    {
        public DateReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            // Defaults and limits must be exact yyyy-MM-dd text in the invariant culture, or
            // ParseExact throws a FormatException; empty or missing text leaves the value null.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                Result = DateTime.ParseExact(DefaultValue, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(reportConfigurationApi.Min))
            {
                Min = DateTime.ParseExact(reportConfigurationApi.Min, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(reportConfigurationApi.Max))
            {
                Max = DateTime.ParseExact(reportConfigurationApi.Max, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public DateTime? Min { get; set; }

        public DateTime? Max { get; set; }

        public DateTime? Result { get; set; }

        /// <summary>
        /// Shows day, abbreviated month and year, with the month name taken from the current
        /// culture, while ObjectResult writes the invariant yyyy-MM-dd form that the constructor
        /// parses.
        /// </summary>
        public override string DisplayResult => !Result.HasValue ? string.Empty : Result.Value.ToString("dd MMM yyyy");

        public override object ObjectResult => Result?.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class DatetimeReportConfiguration : BaseReportConfiguration
    {
        /// <summary>
        /// Unlike the date variant, the default must include a time as yyyy-MM-dd H:mm, with a one-
        /// or two-digit hour, while Min and Max are still read as bare dates.
        /// </summary>
        public DatetimeReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                Result = DateTime.ParseExact(DefaultValue, "yyyy-MM-dd H:mm", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(reportConfigurationApi.Min))
            {
                Min = DateTime.ParseExact(reportConfigurationApi.Min, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(reportConfigurationApi.Max))
            {
                Max = DateTime.ParseExact(reportConfigurationApi.Max, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public DateTime? Min { get; set; }

        public DateTime? Max { get; set; }

        public DateTime? Result { get; set; }

        /// <summary>
        /// Resolves ISpecificDateTimeService from the MvvmCross container on each read, so it must
        /// be registered first; an unset Result returns empty text without resolving it.
        /// </summary>
        public override string DisplayResult => !Result.HasValue ? string.Empty : MvvmCross.Mvx.IoCProvider.Resolve<Interfaces.ISpecificDateTimeService>().ToSpecificTimeFormat(Result.Value, "dd MMM yyyy ");

        public override object ObjectResult => Result?.ToString("yyyy-MM-dd H:mm", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class EmailReportConfiguration : BaseReportConfiguration
    {
        public EmailReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            // Lower-cases the default with invariant rules so that a preset address is shown and
            // submitted in one form; a null default stays null.
            Result = DefaultValue?.ToLowerInvariant();
            ValidationMessage = reportConfigurationApi.ValidationMessage;
        }

        public string Result { get; set; }

        public override string DisplayResult => Result;

        public string ValidationMessage { get; }

        public override object ObjectResult => Result;
    }

    public class MultiReactorsReportConfiguration : BaseReportConfiguration
    {
        /// <summary>
        /// Starts as an empty list, so with nothing picked ObjectResult is an empty array and
        /// DisplayResult is empty.
        /// </summary>
        public System.Collections.Generic.List<ReactorConfigurationModel> SelectedReactors { get; set; } = new System.Collections.Generic.List<ReactorConfigurationModel>();

        public MultiReactorsReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            ValidationMessage = reportConfigurationApi.ValidationMessage;

            // Min and Max are reactor counts; any non-null text must be an integer, so an empty
            // string makes Convert.ToInt32 throw.
            if (reportConfigurationApi.Min != null)
            {
                MinCount = Convert.ToInt32(reportConfigurationApi.Min);
            }

            if (reportConfigurationApi.Max != null)
            {
                MaxCount = Convert.ToInt32(reportConfigurationApi.Max);
            }
        }

        public int? MinCount { get; }

        public int? MaxCount { get; }

        /// <summary>
        /// Short form: no reactors gives empty text, several give only their count (three reactors
        /// show "3"), and one gives its DisplayName; FullDisplayResult lists every name.
        /// </summary>
        public override string DisplayResult
        {
            get
            {
                if (SelectedReactors == null || !SelectedReactors.Any())
                {
                    return string.Empty;
                }

                if (SelectedReactors.Count > 1)
                {
                    return SelectedReactors.Count.ToString();
                }

                return SelectedReactors.First().DisplayName;
            }
        }

        public string FullDisplayResult
        {
            get
            {
                if (SelectedReactors != null && SelectedReactors.Any())
                {
                    return string.Join(", ", SelectedReactors.Select(r => r.DisplayName));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// One device token per selected reactor, built from its Imei and DeviceKey, in the order
        /// of selection.
        /// </summary>
        public override object ObjectResult => SelectedReactors.Select(r => Infrastructure.AuthorizationHelper.GetDeviceToken(r.Imei, r.DeviceKey)).ToArray();

        public string ValidationMessage { get; }
    }

    public class MultiSelectReportConfiguration : BaseReportConfiguration
    {
        public MultiSelectReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            ValidationMessage = reportConfigurationApi.ValidationMessage;
            PossibleValues = reportConfigurationApi.PossibleValues;
            // The default must be a JSON array of strings, such as ["a","b"], which becomes the
            // first Result; text that cannot be read that way makes the deserializer throw.
            var defaultValue = DefaultValue;

            if (!string.IsNullOrEmpty(defaultValue))
            {
                Result = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(defaultValue);
            }

            if (reportConfigurationApi.Min != null)
            {
                MinCount = Convert.ToInt32(reportConfigurationApi.Min);
            }

            if (reportConfigurationApi.Max != null)
            {
                MaxCount = Convert.ToInt32(reportConfigurationApi.Max);
            }
        }

        public int? MinCount { get; }

        public int? MaxCount { get; }

        public System.Collections.Generic.List<string> PossibleValues { get; set; }

        public System.Collections.Generic.List<string> Result { get; set; }

        /// <summary>
        /// Joins the values with a comma and a space, so ["a","b"] shows as "a, b"; a null Result
        /// shows as empty text.
        /// </summary>
        public override string DisplayResult
        {
            get
            {
                if (Result == null)
                {
                    return string.Empty;
                }

                return string.Join(", ", Result);
            }
        }

        public override object ObjectResult => Result;

        public string ValidationMessage { get; }
    }

    public class NumbersReportConfiguration : BaseReportConfiguration
    {
        public NumbersReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            // Converts the raw API default rather than its text copy; Convert.ToInt32 throws if
            // the value cannot be converted.
            if (reportConfigurationApi.DefaultValue != null)
            {
                Result = Convert.ToInt32(reportConfigurationApi.DefaultValue);
            }

            if (reportConfigurationApi.Min != null)
            {
                Min = Convert.ToInt32(reportConfigurationApi.Min);
            }

            if (reportConfigurationApi.Max != null)
            {
                Max = Convert.ToInt32(reportConfigurationApi.Max);
            }
        }

        public int Min { get; set; }

        public int Max { get; set; }

        public int? Result { get; set; }

        /// <summary>
        /// A null Result formats as empty text, while ObjectResult stays null.
        /// </summary>
        public override string DisplayResult => Result.ToString();

        public override object ObjectResult => Result?.ToString();
    }

    public class SingleSelectReportConfiguration : BaseReportConfiguration
    {
        public SingleSelectReportConfiguration(ReportConfigurationApi reportConfigurationApi) : base(reportConfigurationApi)
        {
            PossibleValues = reportConfigurationApi.PossibleValues;

            Result = DefaultValue;
        }

        public System.Collections.Generic.List<string> PossibleValues { get; set; }

        public string Result { get; set; }

        public override string DisplayResult => Result;

        public override object ObjectResult => Result;
    }
}

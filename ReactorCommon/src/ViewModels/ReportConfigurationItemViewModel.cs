/*
 * Wraps one report configuration as a bindable row. The constructor copies the name, type, id and
 * display result from the configuration and marks the row valid. ResultDisplay and IsValid raise
 * change notifications through SetProperty. Setting ResultDisplay always resets IsValid to true,
 * so a row flagged invalid clears once a result is assigned.
 */
using Reactor.Common.Enums;
using Reactor.Common.Models.Report;
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels
{
    public class ReportConfigurationItemViewModel : MvxNotifyPropertyChanged
    {
        string _result;
        bool _isValid;

        public ReportConfigurationItemViewModel(IReportConfiguration baseReportConfiguration)
        {
            Name = baseReportConfiguration.DisplayName;
            ConfigurationType = baseReportConfiguration.ConfigurationType;
            ItemId = baseReportConfiguration.ItemId;
            ResultDisplay = baseReportConfiguration.DisplayResult;
            IsValid = true;
        }

        public string ItemId { get; }

        public string Name { get; }

        public string ResultDisplay
        {
            get
            {
                return _result;
            }
            set
            {
                SetProperty(ref _result, value);
                // Runs even when SetProperty sees an unchanged value, so reassigning the same
                // result still clears an invalid flag.
                IsValid = true;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }

        /// <summary>
        /// Date and Datetime rows hide the arrow; every other type shows it.
        /// </summary>
        public bool ShowArrow => ConfigurationType != ReportConfigurationType.Date && ConfigurationType != ReportConfigurationType.Datetime;

        public ReportConfigurationType ConfigurationType { get; set; }

    }
}

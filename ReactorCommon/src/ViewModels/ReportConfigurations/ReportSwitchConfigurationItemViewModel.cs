/*
 * Exposes a switch report configuration as a bool Value. Each set writes straight back to the
 * model's Result, so the model follows every change.
 */
using Reactor.Common.Models.Report.Configurations;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ReportSwitchConfigurationItemViewModel : ReportConfigurationItemViewModel
    {
        private readonly SwitchReportConfiguration _switchModel;
       
        public ReportSwitchConfigurationItemViewModel(SwitchReportConfiguration switchModel) : base(switchModel)
        {
            _switchModel = switchModel;
            // Going through the property also writes the same value back to the model.
            Value = switchModel.Result;
        }

        private bool _value;

        public bool Value
        {
            get { return _value; }
            set
            {
                SetProperty(ref _value, value);
                _switchModel.Result = _value;
            }
        }
    }
}

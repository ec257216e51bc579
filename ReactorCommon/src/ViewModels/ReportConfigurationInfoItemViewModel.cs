/*
 * A plain title and value pair, used as one row of the configuration info list built below.
 */
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels
{
    public class ReportConfigurationInfoItemViewModel : MvxNotifyPropertyChanged
    {
        public string Title { get; set; }
        public string Value { get; set; }

        public ReportConfigurationInfoItemViewModel()
        {
        }
    }
}

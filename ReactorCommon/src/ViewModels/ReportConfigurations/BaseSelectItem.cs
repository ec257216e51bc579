/*
 * Base list item holding a display title and a Selected flag; setting Selected raises a change
 * notification on every assignment, even when the value is unchanged, so bound views refresh.
 */
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class BaseSelectItem : MvxNotifyPropertyChanged
    {
        private bool _selected;

        public virtual string Title { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public BaseSelectItem(string title)
        {
            Title = title;
        }

        public BaseSelectItem()
        {
        }
    }
}

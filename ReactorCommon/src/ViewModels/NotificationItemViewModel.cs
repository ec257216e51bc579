/*
 * A row in the notification settings list. One constructor takes an explicit enabled and selected
 * state. One builds an enabled row with a name and value. One builds a disabled value row.
 * Selected reports true only while the row is enabled, but keeps the stored flag.
 */
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class NotificationItemViewModel : BaseSectionItemViewModel<NotificationType>
    {
        private bool _selected;

        public NotificationItemViewModel(NotificationType sectionType, int sectionNumber, bool enable, bool selected) : base(sectionType, sectionNumber)
        {
            IsEnable = enable;
            _selected = selected;
        }

        public NotificationItemViewModel(NotificationType sectionType, string name, string value, int sectionNumber) : base(sectionType, value, sectionNumber)
        {
            Name = name;
            IsEnable = true;
        }

        public NotificationItemViewModel(NotificationType sectionType, string value, int sectionNumber) : base(sectionType, value, sectionNumber)
        {
            IsEnable = false;
        }

        public bool IsEnable { get; set; }
        public bool Selected
        {
            // For example, a stored flag of true on a disabled row reads as false. It reads true
            // again once IsEnable is set back to true.
            get => _selected && IsEnable;
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }
    }
}

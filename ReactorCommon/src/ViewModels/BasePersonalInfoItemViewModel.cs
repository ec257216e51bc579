/*
 * Base for personal-info rows, holding a title and field kind that only subclasses assign.
 */
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels
{
    public class BasePersonalInfoItemViewModel : MvxNotifyPropertyChanged
    {
        public string Title { get; protected set; }
        public PersonalInfoType PersonalInfoType { get; protected set; }
    }
}

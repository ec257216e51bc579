/*
 * Toggle row for a yes/no personal-info setting, whose Value raises change notifications so a
 * bound switch updates when it flips.
 */
namespace Reactor.Common.ViewModels
{
    public class BooleanPersonalInfoItemViewModel : BasePersonalInfoItemViewModel
    {
        private bool _value;

        public bool Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public BooleanPersonalInfoItemViewModel(string title, bool value, PersonalInfoType personalInfoType)
        {
            // The title is uppercased for display, so a null title throws here.
            Title = title.ToUpper();
            Value = value;
            PersonalInfoType = personalInfoType;
        }
    }
}

/*
 * A settings-list row typed by SettingSectionType. One constructor leaves the value out and the
 * other adds a display value; sectionNumber puts the row in a group.
 */
using MvvmCross.ViewModels;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SettingItemViewModel : BaseSectionItemViewModel<SettingSectionType>
    {
        public SettingItemViewModel(SettingSectionType sectionType, int sectionNumber) : base(sectionType, sectionNumber)
        {
        }

        public SettingItemViewModel(SettingSectionType settingType, string value, int sectionNumber) : base(settingType, value, sectionNumber)
        {
        }
    }
}

/*
 * A section item typed by InfoSectionType, with an optional value and section number passed to the
 * base, plus an Enabled flag that starts true.
 */
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class InfoItemViewModel : BaseSectionItemViewModel<InfoSectionType>
    {
        public bool Enabled { get; set; } = true;

        public InfoItemViewModel(InfoSectionType sectionType, int sectionNumber) : base(sectionType, sectionNumber)
        {
        }

        public InfoItemViewModel(InfoSectionType sectionType, string value, int sectionNumber = 0) : base(sectionType,
            value, sectionNumber)
        {
        }
    }
}

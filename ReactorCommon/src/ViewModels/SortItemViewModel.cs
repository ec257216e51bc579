/*
 * Selectable list items for a sort type, titled with its localized name. The dashboard header
 * variant uses the header-specific text and, on tablets, replaces newlines with spaces so the
 * title fits on one line.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.ViewModels
{
    public class SortItemViewModel : BaseSelectItem
    {
        public SortItemViewModel(SortType sortType)
        {
            SortType = sortType;
        }

        public SortType SortType { get; }

        public override string Title => SortType.ToLocalizedString();
    }

    public class DashboardHeaderSortItemViewModel : SortItemViewModel
    {
        public DashboardHeaderSortItemViewModel(SortType sortType) : base(sortType)
        {
        }

        public override string Title => AppSettings.Instance.IsTablet ? SortType.ToDashboardHeaderLocalizedString().Replace("\n", " ") : SortType.ToDashboardHeaderLocalizedString();
    }
}

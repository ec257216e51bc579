/*
 * One report configuration item: its type, its id, and the name and result text shown to the user.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Report
{
    public interface IReportConfiguration
    {
        ReportConfigurationType ConfigurationType { get; }
        string ItemId { get; }
        string DisplayName { get; }
        string DisplayResult { get; }
    }
}

/*
 * Outcome of a report item: succeeded, still in progress, or failed.
 */
namespace Reactor.Common.Enums
{
    public enum ReportItemStatusType
    {
        Success,
        InProgress,
        Failed
    }
}

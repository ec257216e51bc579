/*
 * Response wrapper that also carries a custom error object; the status and a new Result come from
 * the base constructor.
 */
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;

namespace Reactor.Common.Infrastructure
{
    public class ReportCustomErrorResponseWrapper<T> : ResponseWrapper<T>
        where T : new()
    {
        public ReportCustomErrorResponseWrapper(ErrorState status) : base(status)
        {
        }

        public ApiResonseCustomError CustomError { get; set; }
    }
}

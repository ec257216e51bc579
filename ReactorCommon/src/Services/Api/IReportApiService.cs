/*
 * Report server calls. They load configurations for the given reactors, validate filled-in values
 * for a report id and version, and create a file report.
 */
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Models.Report;
using Reactor.Common.Infrastructure;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services.Api
{
    public interface IReportApiService
    {
        /// <summary>
        /// Three-letter language code exposed by the report service.
        /// </summary>
        string ThreeLetterLanguage { get; }
        Task<ResponseWrapper<ReportsApi>> GetReportConfigurations(IEnumerable<ReactorCredModel> reactors, CancellationToken token);
        /// <summary>
        /// Validation and creation return a wrapper that can carry custom report errors, unlike the
        /// configuration load.
        /// </summary>
        Task<ReportCustomErrorResponseWrapper<ReportValidationApiModel>> ValidateReport(string reportId, Dictionary<string, object> reportConfigurationsResult, string reportVersion, CancellationToken token);
        Task<ReportCustomErrorResponseWrapper<ReportApiModel>> CreateReport(FileReport fileReport, CancellationToken token);
    }
}

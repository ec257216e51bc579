/*
 * Wraps three POSTs to the device data service's report endpoints. One fetches report
 * configurations for a set of reactors, one validates parameter values against a report, and one
 * generates a report file as raw bytes. Each method builds a request model and serializes it with
 * Json.NET. It sends that through a short-lived API service from the base class, then maps the
 * response type to an ErrorState on a wrapper it returns. Failures that carry error text can be
 * parsed by ReadCustomError into a structured custom error. Each call builds its own request, so
 * none of them depends on another having run first.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MvvmCross;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Services.Api
{
    public class ReportApiService : BaseDataManager, IReportApiService
    {
        /// <summary>
        /// Requests the configurations for all given reactors in one call. Each reactor adds one
        /// device token built from its IMEI and device key, in the order the sequence yields them,
        /// alongside the base class's language and UTC offset. An empty sequence still sends a
        /// request, with an empty token list.
        /// </summary>
        public async Task<ResponseWrapper<ReportsApi>> GetReportConfigurations(IEnumerable<ReactorCredModel> reactors, CancellationToken token)
        {
            var configurationsDataWrapper = new ResponseWrapper<ReportsApi>(ErrorState.ServiceUnavailable);

            var uri = CurrentEnvironment.DeviceDataUrl + "/report";
            var adapter = new ReportConfigurationsRequestModel
            {
                Lang = ThreeLetterLanguage,
                UtcOffsetMinutes = UtcOffsetMinutes,
                Tokens = reactors.Select(r => AuthorizationHelper.GetDeviceToken(r.IMEI, r.DeviceKey)).ToList()
            };

            var content = JsonConvert.SerializeObject(adapter);

            using (var apiService = CreateApiService())
            {
                // Unlike the other two report calls, needRefreshToken is false here. That flag
                // is passed through to CallApi unchanged.
                var reportConfigurationsResult = await apiService.CallApi<ReportsApi>(uri, RequestType.POST, content, token, false, true, true);
                switch (reportConfigurationsResult.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        configurationsDataWrapper.Result = reportConfigurationsResult.Result;
                        configurationsDataWrapper.ErrorState = ErrorState.Success;
                        break;
                    // A Custom response is reported as NotFound with no error text copied.
                    // CreateReport and ValidateReport both keep the server's text.
                    case ResponseType.Custom:
                        configurationsDataWrapper.ErrorState = ErrorState.NotFound;
                        break;
                    // Every other response type, including NoInternet, is mapped by the shared
                    // base-class helper.
                    default:
                        configurationsDataWrapper.ErrorState = CheckDefaultResponseStatus(reportConfigurationsResult.ResponseStatus.ResponseType);
                        break;
                }

                return configurationsDataWrapper;
            }
        }

        /// <summary>
        /// Generates the report file itself. The report id and file name become path segments, the
        /// answered configurations are sent as an id-to-result map, and the file comes back as raw
        /// bytes in Body of a new ReportApiModel.
        /// </summary>
        public async Task<ReportCustomErrorResponseWrapper<ReportApiModel>> CreateReport(FileReport fileReport, CancellationToken token)
        {
            var reportDataWrapper = new ReportCustomErrorResponseWrapper<ReportApiModel>(ErrorState.ServiceUnavailable);

            var uri = CurrentEnvironment.DeviceDataUrl + "/report/" + fileReport.ReportId + "/" + fileReport.FileName;
            // ToDictionary throws ArgumentException if two configurations share an Id, so ids must
            // be unique within one report. For example, configurations A with result 5 and B with
            // result "x" become {"A": 5, "B": "x"} in Parameters.
            var configurationResults = fileReport.Configurations.ToDictionary(t => t.Id, t => t.Result);
            var adapter = new ReportValidationApiRequestModel
            {
                Version = fileReport.ReportVersion,
                Parameters = configurationResults,
                Lang = fileReport.ThreeLetterLanguage,
                UtcOffsetMinutes = UtcOffsetMinutes
            };

            var content = JsonConvert.SerializeObject(adapter);

            using (var apiService = CreateApiService())
            {
                var reportResult = await apiService.CallApi<byte[]>(uri, RequestType.POST, content, token, true, true, true);
                if (reportResult.ResponseStatus.ResponseType == ResponseType.Success)
                {
                    reportDataWrapper.Result = new ReportApiModel();
                    reportDataWrapper.Result.Body = reportResult.Result;
                    reportDataWrapper.ErrorState = ErrorState.Success;
                }
                else
                {
                    // There is no separate Custom branch here. Every non-success type is first
                    // mapped by the base helper and the raw text is kept in Error. A non-empty
                    // text then overrides the state with CustomError, holding its parsed form.
                    reportDataWrapper.ErrorState = CheckDefaultResponseStatus(reportResult.ResponseStatus.ResponseType);
                    reportDataWrapper.Error = reportResult.ResponseStatus.CustomError;
                    if (!String.IsNullOrEmpty(reportResult.ResponseStatus.CustomError))
                    {
                        reportDataWrapper.CustomError = ReadCustomError(reportResult.ResponseStatus.CustomError);
                        reportDataWrapper.ErrorState = ErrorState.CustomError;
                    }
                }

                return reportDataWrapper;
            }
        }

        /// <summary>
        /// Posts the parameter values to the report's endpoint without a file name and returns the
        /// server's validation model. The caller supplies the parameter map directly rather than a
        /// FileReport.
        /// </summary>
        public async Task<ReportCustomErrorResponseWrapper<ReportValidationApiModel>> ValidateReport(string reportId, Dictionary<string, object> reportConfigurationsResult, string reportVersion, CancellationToken token)
        {
            var reportValidationDataWrapper = new ReportCustomErrorResponseWrapper<ReportValidationApiModel>(ErrorState.ServiceUnavailable);

            var uri = CurrentEnvironment.DeviceDataUrl + "/report/" + reportId;
            var adapter = new ReportValidationApiRequestModel()
            {
                Version = reportVersion,
                Parameters = reportConfigurationsResult,
                Lang = ThreeLetterLanguage,
                UtcOffsetMinutes = UtcOffsetMinutes
            };

            var content = JsonConvert.SerializeObject(adapter);

            using (var apiService = CreateApiService())
            {
                var validationResult = await apiService.CallApi<ReportValidationApiModel>(uri, RequestType.POST, content, token, true, true, true);
                switch (validationResult.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        reportValidationDataWrapper.Result = validationResult.Result;
                        reportValidationDataWrapper.ErrorState = ErrorState.Success;
                        break;
                    // Custom keeps the raw text in Error but does not parse it. Only the default
                    // branch turns non-empty error text into a CustomError.
                    case ResponseType.Custom:
                        reportValidationDataWrapper.ErrorState = ErrorState.NotFound;
                        reportValidationDataWrapper.Error = validationResult.ResponseStatus.CustomError;
                        break;
                    default:
                        reportValidationDataWrapper.ErrorState = CheckDefaultResponseStatus(validationResult.ResponseStatus.ResponseType);
                        reportValidationDataWrapper.Error = validationResult.ResponseStatus.CustomError;
                        if (!String.IsNullOrEmpty(validationResult.ResponseStatus.CustomError))
                        {
                            reportValidationDataWrapper.CustomError = ReadCustomError(validationResult.ResponseStatus.CustomError);
                            reportValidationDataWrapper.ErrorState = ErrorState.CustomError;
                        }

                        break;
                }

                return reportValidationDataWrapper;
            }
        }

        /// <summary>
        /// If the error text is not valid JSON, it falls back to a NotFound custom error with empty
        /// fields, so callers always get a non-null CustomError.
        /// </summary>
        private static ApiResonseCustomError ReadCustomError(string customError)
        {
            try
            {
                return JsonConvert.DeserializeObject<ApiResonseCustomError>(customError);
            }
            catch (Exception)
            {
                return new ApiResonseCustomError { ErrorType = CustomErrorType.NotFound, Message = "", ItemID = "" };
            }
        }
    }
}

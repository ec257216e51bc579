/*
 * Reads and writes reactor local info and yield calculations through the inherited _dbService.
 * CompleteYieldCalculation posts a finished calculation to the device data API and maps the
 * response type to an ErrorState in a ResponseWrapper.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Services {
    public class YieldCalculatorService : BaseDataManager, IYieldCalculatorService {
        public ReactorLocalInfoModel GetReactorLocalInfo(string imei) {
            return _dbService.GetReactorLocalInfo(imei);
        }

        public void UpdateReactorLocalInfo(ReactorLocalInfoModel model) {
            _dbService.UpdateReactorLocalInfo(model);
        }

        public void SaveYieldCalculation(YieldCalculationModel model) {
            _dbService.SaveYieldCalculation(model);
        }

        public List<YieldCalculationModel> GetYieldCalculations(string imei) {
            return _dbService.GetYieldCalculations(imei);
        }

        public bool AnyYieldCalculations(string imei) {
            return _dbService.AnyYieldCalculations(imei);
        }

        public async Task<ResponseWrapper<bool>> CompleteYieldCalculation(YieldCalculationModel model,
            CancellationToken token) {
            // Result stays false unless the call succeeds, and every switch branch below replaces
            // this ErrorState.
            var resultWrapper = new ResponseWrapper<bool>(ErrorState.ServiceUnavailable);

            var url = CurrentEnvironment.DeviceDataUrl + "/yield-calculator";
            // The request body adds the current three-letter language, UTC offset in minutes and
            // the app's client ID to the calculation data.
            var paramsData = JsonConvert.SerializeObject(new YieldCalculationCompletingRequestModel(model) {
                Lang = ThreeLetterLanguage, UtcOffsetMinutes = UtcOffsetMinutes, ClientId = AppSettings.Instance.ClientID
            });

            // The API service is disposed when the block exits, including when the awaited call
            // throws.
            using (var apiService = CreateApiService()) {
                var response = await apiService.CallApi<object>(url, RequestType.POST, paramsData, token,
                    false, true, true);
                switch (response.ResponseStatus.ResponseType) {
                    case ResponseType.Success:
                        resultWrapper.Result = true;
                        resultWrapper.ErrorState = ErrorState.Success;
                        break;
                    // Custom and invalid-token responses both reach the caller as DataInvalid, not
                    // as an authorization error.
                    case ResponseType.Custom:
                        resultWrapper.ErrorState = ErrorState.DataInvalid;
                        break;
                    case ResponseType.InvalidToken:
                        resultWrapper.ErrorState = ErrorState.DataInvalid;
                        break;
                    // All remaining response types are mapped by the inherited
                    // CheckDefaultResponseStatus.
                    default:
                        resultWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
                        break;
                }

                return resultWrapper;
            }
        }
    }
}

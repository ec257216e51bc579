/*
 * Connects a device by requesting its data with a token built from the IMEI and key, then records
 * the outcome. A successful or turned-off device is added through the data manager, and its IMEI
 * is saved as the newest one in app settings. An invalid token removes that device through the AWS
 * manager. The returned wrapper carries the final error state and, when a device was added, its
 * model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Services
{
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IDeviceDataManager _deviceDataManager;

        public AuthorizationService(IDeviceDataManager deviceDataManager)
        {
            _deviceDataManager = deviceDataManager;
        }

        public async Task<ResponseWrapper<DeviceDataModel>> Connect(string imei, string key, CancellationToken token, bool isAddedAutomatically)
        {
            var requestResult = await _deviceDataManager.GetDeviceData(AuthorizationHelper.GetDeviceToken(imei, key), token);

            var state = requestResult.ErrorState;
            var resultWrapper = new ResponseWrapper<DeviceDataModel>();

            switch (state)
            {
                case ErrorState.Success:
                // A turned-off device is treated as connected, and the state is rewritten to
                // Success unless the model is empty.
                case ErrorState.ReactorTurnedOff:
                    var deviceModel = requestResult.Result;

                    if (deviceModel.IsEmpty())
                    {
                        // An empty model turns into ValidationError, but it is still added below
                        // and returned.
                        state = ErrorState.ValidationError;
                    }
                    else
                    {
                        state = ErrorState.Success;
                    }

                    _deviceDataManager.AddReactor(deviceModel, imei, key, isAddedAutomatically);
                    AppSettings.Instance.NewReactorImei = imei;

                    resultWrapper.Result = deviceModel;
                    break;
                case ErrorState.InvalidToken:
                    await Mvx.IoCProvider.Resolve<IAwsManager>().RemoveReactor(imei);
                    break;
            }

            // Other states pass through unchanged with no result set.
            resultWrapper.ErrorState = state;
            return resultWrapper;
        }
    }
}

/*
 * Fetches, sends and locally stores reactor device data through a REST API and a local database,
 * and maps each API response type onto an ErrorState for callers. GetDeviceData reads the data: it
 * validates the payload and flags a reactor as off when its last message is stale. It also passes
 * the event service alerts built by comparing the payload with the stored reactor. SendDeviceData
 * writes the data and, on success, starts one of two timers: one mutes those comparison alerts,
 * and the other makes the locally saved system name replace the server's. Both timers live in
 * instance fields that their callbacks reset to null, and the database helpers wrap the shared
 * _dbService.
 */
using MvvmCross;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;

using Reactor.Common.Models.Api;
using Reactor.Common.Models.Reactor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    public class DeviceDataManager : BaseDataManager, Interfaces.IDeviceDataManager
    {
        /// <summary>
        /// The mute window opened by a successful non-name send, 20 000 given here, and passed
        /// twice to the timer constructor.
        /// </summary>
        private const int MultiUserDelay = 20000; //20 sekund
        private const int SystemNameIgnoreDelay = 10000; //10 sekund

        /// <summary>
        /// Static, so alert building in GetChangedDataAlerts is serialized across every instance of
        /// this class, not just within one.
        /// </summary>
        private static readonly object _multiUserLockObject = new object();

        /// <summary>
        /// Non-null while the alert mute window is open; SendDeviceData sets it and
        /// MultiUserTimerCallback clears it.
        /// </summary>
        private Infrastructure.Timer _multiUserTimer;
        /// <summary>
        /// Non-null while GetDeviceData should prefer the stored system name; SendDeviceData sets
        /// it and MultiUserSystemNameCallback clears it.
        /// </summary>
        private Infrastructure.Timer _systemNameTimer;

        public async Task<ResponseWrapper<DeviceDataModel>> GetDeviceData(string deviceToken, CancellationToken token)
        {
            // The initial ServiceUnavailable is replaced by whichever switch branch below runs.
            var deviceDataModelWrapper = new ResponseWrapper<DeviceDataModel>(ErrorState.ServiceUnavailable);

            // The device token travels URI-escaped in a TOKEN header, not in the URL.
            using (var apiService = CreateApiService(new Dictionary<string, string> { { "TOKEN", Uri.EscapeDataString(deviceToken) } }))
            {
                var apiResponse = await apiService.CallApi<MachineData>(CurrentEnvironment.DeviceDataUrl + "?lang=" + ThreeLetterLanguage, RequestType.GET, string.Empty, token);

                switch (apiResponse.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        // A successful call with no body is treated as a bad token, not as missing
                        // data.
                        if (apiResponse.Result != null)
                        {
                            if (MachineDataValidator.IsValid(apiResponse.Result))
                            {
                                // The reactor counts as turned off when the server's time is more
                                // than five minutes past its last message. For example, a last
                                // message at 12:00 with a server time of 12:06 gives
                                // ReactorTurnedOff, while 12:04 gives Success. With no timestamp
                                // the result is always Success.
                                if (apiResponse.Result.ProtectedLastMessageReceivedTimestamp != null &&
                                    apiResponse.TrueDateTime > UnixEpochConverter.FromUnixTime((long)apiResponse.Result.ProtectedLastMessageReceivedTimestamp.Value).AddMinutes(5))
                                {
                                    deviceDataModelWrapper.ErrorState = ErrorState.ReactorTurnedOff;
                                }
                                else
                                {
                                    deviceDataModelWrapper.ErrorState = ErrorState.Success;
                                }

                                // While the name timer runs, the locally saved name replaces the
                                // server's, which may not yet reflect the rename just sent; a
                                // machine not yet stored keeps the server's name.
                                if (_systemNameTimer != null && _dbService.GetReactorByImei(AuthorizationHelper.GetImeiFromToken(deviceToken)) is ReactorModel reactor)
                                {
                                    apiResponse.Result.StringSystemName.Value = reactor.DeviceDataModel.SystemName;
                                }
                                // Conversion comes after the name override, so the returned model
                                // carries the local name. It also comes before change alerts are
                                // appended to Events.
                                deviceDataModelWrapper.Result = apiResponse.Result.ToDeviceDataModel();
                                // Change alerts join the server's own events, and the combined
                                // list is pushed to the event service under this token.
                                apiResponse.Result.Events.AddRange(GetChangedDataAlerts(apiResponse.Result, deviceToken));
                                Mvx.IoCProvider.Resolve<Interfaces.IEventService>().UpdateAlerts(apiResponse.Result.Events, deviceToken);
                            }
                            else
                            {
                                deviceDataModelWrapper.ErrorState = ErrorState.DataInvalid;
                                // The whole rejected payload is serialized into the log message
                                // along with the reactor's IMEI.
                                var serverJsonData = "Invalid server JSON data: " + Newtonsoft.Json.JsonConvert.SerializeObject(apiResponse.Result);
                                LogDataInvalidException(AnalyticsEvents.DATA_INVALID_EXCEPTION_SINGLE_DAHSBOARD, "Reactor " + AuthorizationHelper.GetImeiFromToken(deviceToken) + ": " + serverJsonData);
                            }
                        }
                        else
                        {
                            deviceDataModelWrapper.ErrorState = ErrorState.InvalidToken;
                        }

                        break;
                    // A custom error maps to InvalidToken here, unlike GetLeaderBoard, where it
                    // becomes CustomError.
                    case ResponseType.Custom:
                        deviceDataModelWrapper.ErrorState = ErrorState.InvalidToken;
                        break;
                    case ResponseType.InvalidToken:
                        deviceDataModelWrapper.ErrorState = ErrorState.InvalidToken;
                        break;
                    case ResponseType.DataInvalid:
                        deviceDataModelWrapper.ErrorState = ErrorState.DataInvalid;
                        LogDataInvalidException(AnalyticsEvents.DATA_INVALID_EXCEPTION_SINGLE_DAHSBOARD, "Reactor " + AuthorizationHelper.GetImeiFromToken(deviceToken) + ": " + apiResponse.ResponseStatus.CustomError);
                        break;
                    default:
                        // Any response type not listed is mapped by the shared base-class helper.
                        deviceDataModelWrapper.ErrorState = CheckDefaultResponseStatus(apiResponse.ResponseStatus.ResponseType);
                        break;
                }

                return deviceDataModelWrapper;
            }
        }

        /// <summary>
        /// Requests one leaderboard for all given reactors in a single POST and turns each returned
        /// group into a LeaderBoardEntryHeader.
        /// </summary>
        public async Task<ResponseWrapper<List<LeaderBoardEntryHeader>>> GetLeaderBoard(IEnumerable<ReactorModel> reactors, CancellationToken token)
        {
            var leaderBoardWrapper = new ResponseWrapper<List<LeaderBoardEntryHeader>>(ErrorState.ServiceUnavailable);
            
            var url = CurrentEnvironment.DeviceDataUrl + "/leaderboard?lang=" + ThreeLetterLanguage;

            // Each reactor becomes a device token built from its IMEI and key, in input order; an
            // empty sequence posts an empty token list.
            var postString = Newtonsoft.Json.JsonConvert.SerializeObject(new DashboardRequestModel() 
                                                                               { 
                                                                                   Lang = ThreeLetterLanguage, 
                                                                                   UtcOffsetMinutes = UtcOffsetMinutes,
                                                                                   Tokens = reactors.Select(r => AuthorizationHelper.GetDeviceToken(r.IMEI, r.DeviceKey)).ToList()
                                                                               });

            using (var apiService = CreateApiService())
            {
                var apiResponse = await apiService.CallApi<List<LeaderBoardResponseModel>>(url, RequestType.POST, postString, token);

                switch (apiResponse.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        if (apiResponse.Result != null)
                        {
                            leaderBoardWrapper.Result = apiResponse.Result.Select(r => new LeaderBoardEntryHeader(r.Name, r.Entries)).ToList();
                            leaderBoardWrapper.ErrorState = ErrorState.Success;
                        }
                        else
                        {
                            leaderBoardWrapper.ErrorState = ErrorState.DataInvalid;
                        }
                        break;
                    case ResponseType.Custom:
                        leaderBoardWrapper.ErrorState = ErrorState.CustomError;
                        break;
                    case ResponseType.InvalidToken:
                        leaderBoardWrapper.ErrorState = ErrorState.InvalidToken;
                        break;
                    default:
                        leaderBoardWrapper.ErrorState = CheckDefaultResponseStatus(apiResponse.ResponseStatus.ResponseType);
                        break;
                }

                // Logging sits after the switch, so it covers both a null body and any DataInvalid
                // returned by the default mapping. For the null-body case, CustomError may be
                // empty or null.
                if (leaderBoardWrapper.ErrorState == ErrorState.DataInvalid)
                {
                    LogDataInvalidException(AnalyticsEvents.DATA_INVALID_EXCEPTION_LEADER_BOARD, apiResponse.ResponseStatus?.CustomError);
                }

                return leaderBoardWrapper;
            }
        }

        public ReactorModel ReadCurrentReactorFromDatabase()
        {
            return _dbService.GetCurrentReactorModel();
        }

        public List<ReactorModel> ReadAllReactorsFromDatabase()
        {
            return _dbService.GetAllReactorModels();
        }

        public void RemoveReactorFromDatabase(ReactorModel reactorModel)
        {
            _dbService.RemoveReactorModel(reactorModel);
        }

        public void RemoveNoControlReactorsFromDatabase()
        {
            // ToList snapshots the matching reactors before any removal, so deleting does not
            // alter the sequence being iterated.
            foreach (var model in ReadAllReactorsFromDatabase().Where(r => r.HasUserControl == false).ToList())
            {
                _dbService.RemoveReactorModel(model);
            }
        }

        public ReactorModel FindReactorInDatabase(string imei)
        {
            // Returns null, without querying by IMEI, when no stored reactor matches.
            return _dbService.ReactorExists(imei) ? _dbService.GetReactorByImei(imei) : null;
        }

        public bool UpdateReactor(ReactorModel reactorModel)
        {
            _dbService.UpdateReactorModel(reactorModel);
            // Always reports true; nothing from the database call is turned into false.
            return true;
        }

        public bool AddReactor(DeviceDataModel deviceModel, string imei, string deviceKey, bool isAddedAutomatically)
        {
            // Both timestamps start at UtcNow. LoginTime later decides in GetChangedDataAlerts
            // whether data and cycle comparisons run.
            var reactorModel = new ReactorModel()
            {
                DeviceDataModel = deviceModel,
                IMEI = imei,
                DeviceKey = deviceKey,
                LastConnectedTime = DateTime.UtcNow,
                LoginTime = DateTime.UtcNow,
                IsAddedAutomatically = isAddedAutomatically
            };
            // A new reactor is saved through the same update call that UpdateReactor uses.
            _dbService.UpdateReactorModel(reactorModel);
            // Registration with the AWS manager follows the database write and is keyed by IMEI
            // and the device's system type.
            Mvx.IoCProvider.Resolve<Interfaces.IAwsManager>().AddReactor(imei, deviceModel.SystemType);

            return true;
        }

        /// <summary>
        /// Serializes the model as MachineData and posts it with the token header; a successful
        /// reply restarts one of the two timers.
        /// </summary>
        public async Task<ResponseWrapper<SetPointResponseModel>> SendDeviceData(string deviceToken, DeviceDataModel deviceDataModel, CancellationToken token)
        {
            var response = new ResponseWrapper<SetPointResponseModel>(ErrorState.ServiceUnavailable);

            using (var apiService = CreateApiService(new Dictionary<string, string> { { "TOKEN", Uri.EscapeDataString(deviceToken) } }))
            {
                var dataString = Newtonsoft.Json.JsonConvert.SerializeObject(deviceDataModel.ToMachineData());

                var apiResponse = await apiService.CallApi<SetPointResponseModel>(CurrentEnvironment.DeviceDataUrl, RequestType.POST, dataString, token);

                switch (apiResponse.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        if (apiResponse.Result != null)
                        {
                            response.Result = apiResponse.Result;
                            response.ErrorState = ErrorState.Success;
                            // A system-name command opens the name-override window, and any other
                            // command opens the alert mute window. The two timers are independent,
                            // so both can run at once.
                            if (deviceDataModel.CurrentCommand.JsonKey != SetpointCommand.StringSystemName.ToString())
                            {
                                _multiUserTimer?.Dispose();
                                // Recreating the timer after disposing the old one restarts the
                                // full window on each new send. It fires once and then ends.
                                _multiUserTimer = new Infrastructure.Timer(MultiUserTimerCallback, 0, MultiUserDelay, MultiUserDelay, false);
                            }
                            else
                            {
                                _systemNameTimer?.Dispose();
                                _systemNameTimer = new Infrastructure.Timer(MultiUserSystemNameCallback, 0, SystemNameIgnoreDelay, SystemNameIgnoreDelay, false);
                            }
                        }
                        else
                        {
                            // An empty success body is reported as NotFound, the same as a custom
                            // error.
                            response.ErrorState = ErrorState.NotFound;
                        }
                        break;
                    case ResponseType.Custom:
                        response.ErrorState = ErrorState.NotFound;
                        break;
                    case ResponseType.InvalidToken:
                        response.ErrorState = ErrorState.InvalidToken;
                        break;
                    default:
                        response.ErrorState = CheckDefaultResponseStatus(apiResponse.ResponseStatus.ResponseType);
                        break;
                }

                return response;
            }
        }

        /// <summary>
        /// True when app settings hold a non-empty current IMEI, whether or not that reactor is in
        /// the database.
        /// </summary>
        public bool HasCurrentReactor => !string.IsNullOrEmpty(AppSettings.Instance.CurrentReactorIMEI);

        public bool AnyReactorInBase => _dbService.IsAnyReactorInBase();

        public bool CheckTodayReactorConnection(ReactorModel reactorModel)
        {
            if (reactorModel != null)
            {
                // Returns false only when the last connection was before today's date and the app
                // went to the background after it. For example, last connected yesterday 18:00 and
                // backgrounded yesterday 20:00 gives false. A null model, or a connection today,
                // gives true.
                if (reactorModel.LastConnectedTime.Date < DateTime.Now.Date && AppSettings.Instance.LastBackgroundTime > reactorModel.LastConnectedTime)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds alerts from differences between the stored reactor and the fresh payload, then
        /// filters them by the mute window and alert type.
        /// </summary>
        private List<ReactorEventModel> GetChangedDataAlerts(MachineData machineData, string deviceToken)
        {
            lock (_multiUserLockObject)
            {
                var changedDataAlerts = new List<ReactorEventModel>();
                var imei = AuthorizationHelper.GetImeiFromToken(deviceToken);
                // An unstored reactor has nothing to compare against, so it yields an empty list.
                if (_dbService.ReactorExists(imei))
                {
                    var reactor = _dbService.GetReactorByImei(imei);
                    changedDataAlerts = new List<ReactorEventModel>();

                    var singleAlert = MachineDataValidator.CompareSystemNames(reactor.DeviceDataModel, machineData);
                    if (singleAlert != null)
                    {
                        changedDataAlerts.Add(singleAlert);
                    }

                    // System-name changes are always checked, but data and cycle changes only when
                    // the login happened today. A reactor logged in yesterday can therefore raise
                    // only the name alert.
                    if (reactor.LoginTime.Date == DateTime.Now.Date)
                    {
                        singleAlert = MachineDataValidator.CompareMachineData(reactor.DeviceDataModel, machineData);
                        if (singleAlert != null)
                        {
                            changedDataAlerts.Add(singleAlert);
                        }
                        singleAlert = MachineDataValidator.CompareCycles(reactor.DeviceDataModel, machineData);
                        if (singleAlert != null)
                        {
                            changedDataAlerts.Add(singleAlert);
                        }
                    }
                }

                var eventModels = new List<ReactorEventModel>();
                // While the mute timer runs, every alert is dropped; otherwise only types ranked
                // at or after MultiUserSystemName pass.
                if (_multiUserTimer == null)
                {
                    // The filter relies on the numeric order of the AlertType values.
                    foreach (var alert in changedDataAlerts.Where(x => (int)x.AlertType >= (int)AlertType.MultiUserSystemName))
                    {
                        eventModels.Add(alert);
                    }
                }

                return eventModels;
            }
        }

        /// <summary>
        /// Setting the field to null ends the mute window; the one-shot Timer then ends itself.
        /// </summary>
        private void MultiUserTimerCallback(object state)
        {
            _multiUserTimer = null;
        }

        private void MultiUserSystemNameCallback(object state)
        {
            // Clearing the field ends the window in which GetDeviceData replaces the server's
            // system name with the stored one.
            _systemNameTimer = null;
        }
    }
}

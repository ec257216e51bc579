/*
 * Contract for the local store, covering reactors, per-reactor local info, app settings, yield
 * calculations and alerts. User settings, country codes and reports are reached through the nested
 * services of DbService.
 */
using Reactor.Common.Models.Alerts;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.DB;
using Reactor.Common.Models.Reactor;
using static Reactor.Common.Services.Db.DbService;
using System.Collections.Generic;

namespace Reactor.Common.Interfaces
{
    public interface IDbService
    {
        UserSettingsDbService UserSettings { get; }
        CountryCodesDbService CountryCodes { get; }
        ReportDbService Reports { get; }

        List<ReactorModel> GetAllReactorModels();
        ReactorModel GetCurrentReactorModel();
        void AddReactorModel(ReactorModel reactorModel);
        void UpdateReactorModel(ReactorModel reactorModel);
        void RemoveReactorModel(ReactorModel reactorModel);

        ReactorLocalInfoModel GetReactorLocalInfo(string imei);
        void UpdateReactorLocalInfo(ReactorLocalInfoModel model);
        void AddOrUpdateSettings(AppSettings settings);

        /// <summary>
        /// Lookups by IMEI: GetReactorByImei returns the model, while ReactorExists only tests
        /// whether it is present.
        /// </summary>
        ReactorModel GetReactorByImei(string imei);
        bool ReactorExists(string imei);
        AppSettings Settings { get; }
        bool IsAnyReactorInBase();
        int ReactorsCount { get; }

        /// <summary>
        /// Yield calculations are saved as models and read back by the reactor's IMEI.
        /// </summary>
        void SaveYieldCalculation(YieldCalculationModel model);
        List<YieldCalculationModel> GetYieldCalculations(string imei);
        bool AnyYieldCalculations(string imei);

        /// <summary>
        /// Alerts are kept per device token, so the same token must be passed to update, read and
        /// mark them. UpdateAlerts takes stored event records, while the readers return alert
        /// models.
        /// </summary>
        void UpdateAlerts(IEnumerable<DBReactorEvent> alerts, string deviceToken);
        IEnumerable<AlertModel> GetAllAlerts(string deviceToken);
        /// <summary>
        /// The count parameter defaults to five.
        /// </summary>
        IEnumerable<AlertModel> GetNotReadEvents(string deviceToken, int count = 5);
        void SetReadEvents(IEnumerable<AlertModel> events, string deviceToken);
    }
}

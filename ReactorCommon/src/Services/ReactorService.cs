/*
 * Builds the lists of reactors the app shows by combining reactors stored in the local database
 * with reactor data from the API. GetAllReactors picks the API call from the user's state (active
 * company with or without the default filter, or plain lookup by IMEI), then merges database
 * entries into the answer. GetDashboardReactors builds on that and asks the API for dashboard
 * status by IMEI and key. The default filter reported by the API is copied into FilterService, and
 * that filter then decides whether database-only reactors are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galbenix.Reactor.Models.Reactor;
using MvvmCross;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Api.Reactors;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Services.Api;

namespace Reactor.Common.Services
{
    public class ReactorService
    {
        private readonly IReactorApiService _reactorApiService;
        private readonly IDeviceDataManager _deviceDataManager;
        private readonly UserSettingsService _userSettingsService;
        private readonly FilterService _filterService;

        public static ReactorService Instance => Mvx.IoCProvider.Resolve<ReactorService>();

        public ReactorService(IReactorApiService reactorApiService, IDeviceDataManager deviceDataManager, UserSettingsService userSettingsService, FilterService filterService)
        {
            _reactorApiService = reactorApiService;
            _deviceDataManager = deviceDataManager;
            _userSettingsService = userSettingsService;
            _filterService = filterService;
        }

        /// <summary>
        /// Any failure in either call is reduced to NoInternet or ApiProblem, so callers see only
        /// those two error states or Success.
        /// </summary>
        public async Task<ResponseWrapper<List<DashboardReactorModel>>> GetDashboardReactors(CancellationToken token)
        {
            ResponseWrapper<List<ReactorDetailsModel>> reactorsDetailsResult = await GetAllReactors(true, token, true);

            ResponseWrapper<List<DashboardReactorModel>> result = new ResponseWrapper<List<DashboardReactorModel>>(reactorsDetailsResult.ErrorState);

            if (reactorsDetailsResult.IsSuccess)
            {
                List<ReactorDetailsModel> reactorDetails = reactorsDetailsResult.Result;

                // The dashboard call is keyed by IMEI and device key, so the keys merged in from
                // the database by GetAllReactors are the ones sent here.
                IEnumerable<ReactorCredModel> reactors = reactorDetails.Select(details => new ReactorCredModel(details.Imei, details.Key));
                var dashboardReactorsResult = await _reactorApiService.GetDashboardReactors(reactors, token);
                if (dashboardReactorsResult.IsSuccess)
                {
                    // Each details entry is paired with the status found under its IMEI in the
                    // response, keeping the order of reactorDetails.
                    List<DashboardReactorModel> dashboards = reactorDetails.Select(details => new DashboardReactorModel(dashboardReactorsResult.Result.Imeis[details.Imei], details)).ToList();


                    // When a company reactor the user controls reports KeyInvalid and has a
                    // database row, that row is removed and the whole fetch starts again. Each
                    // restart follows at least one removal.
                    if (_userSettingsService.HasActiveCompany && DeleteReactorsFromDbIfHasAssignedInvalidReactor(dashboards, reactorDetails))
                    {
                        return await GetDashboardReactors(token);
                    }

                    result.Result = dashboards;
                    result.ErrorState = ErrorState.Success;
                }
                else
                {
                    result.ErrorState = dashboardReactorsResult.ErrorState == ErrorState.NoInternet ? ErrorState.NoInternet : ErrorState.ApiProblem;
                }
            }
            else
            {
                result.ErrorState = reactorsDetailsResult.ErrorState == ErrorState.NoInternet ? ErrorState.NoInternet : ErrorState.ApiProblem;
            }

            return result;
        }

        /// <summary>
        /// useDefaultFilter selects the filtered company call and also affects merging. The
        /// dashboard passes true for both flags.
        /// </summary>
        public async Task<ResponseWrapper<List<ReactorDetailsModel>>> GetAllReactors(bool useDefaultFilter = false, CancellationToken token = default, bool addExtraReactorsForDashboard = false)
        {
            // Signed-in users get every stored reactor. Otherwise only stored reactors with
            // HasUserControl take part.
            List<ReactorModel> reactorDbModels = _userSettingsService.IsSignIned ?
                _deviceDataManager.ReadAllReactorsFromDatabase().ToList() :
                _deviceDataManager.ReadAllReactorsFromDatabase().Where(r => r.HasUserControl).ToList();

            List<string> imeisList = reactorDbModels.Select(r => r.IMEI).ToList();

            ResponseWrapper<List<ReactorDetailsModel>> result = new ResponseWrapper<List<ReactorDetailsModel>>(ErrorState.Success);
            // With an active company, the stored IMEIs go to the company call as extras. Without
            // one, the details call is made only if there is at least one stored IMEI.
            if (_userSettingsService.HasActiveCompany)
            {
                if (useDefaultFilter)
                {
                    result = await GetCompanyFilteredReactorsAndUpdateDefaultFilter(imeisList, token);
                }
                else
                {
                    result = await GetCompanyReactors(token, imeisList);
                }
            }
            else if (imeisList.Any())
            {
                result = await GetReactorsDetails(imeisList, token);
            }

            if (result.IsSuccess)
            {
                // Merging runs only on success, so a failed wrapper is returned with its
                // ErrorState and no list.
                result.Result = AddNonCompanyReactorsOrUpdateKeyFromDbModel(useDefaultFilter, result.Result, reactorDbModels);
            }

            return result;
        }

        /// <summary>
        /// Besides the reactors, the response carries the default filter. An empty Id clears
        /// FilterService's copy; otherwise the copy is replaced with the new Id and name. On
        /// failure the filter is left alone.
        /// </summary>
        private async Task<ResponseWrapper<List<ReactorDetailsModel>>> GetCompanyFilteredReactorsAndUpdateDefaultFilter(List<string> extraImeisList, CancellationToken token)
        {
            var companyFilteredReactorsResponse = await _reactorApiService.GetCompanyFilteredReactors(extraImeisList, token);
            ResponseWrapper<List<ReactorDetailsModel>> result = new ResponseWrapper<List<ReactorDetailsModel>>(companyFilteredReactorsResponse.ErrorState);

            if (companyFilteredReactorsResponse.IsSuccess)
            {
                result.Result = companyFilteredReactorsResponse.Result.Reactors.Select(r => new ReactorDetailsModel(r)).ToList();

                if (string.IsNullOrEmpty(companyFilteredReactorsResponse.Result.DefaultFilter.Id))
                {
                    _filterService.ClearDefaultFilter();
                }
                else
                {
                    _filterService.DefaultFilter = new SimpleFilterModel(companyFilteredReactorsResponse.Result.DefaultFilter.Id, companyFilteredReactorsResponse.Result.DefaultFilter.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// extraImeisList is passed through as given, null when the caller leaves it out.
        /// </summary>
        public async Task<ResponseWrapper<List<ReactorDetailsModel>>> GetCompanyReactors(CancellationToken token, List<string> extraImeisList = null)
        {
            var companyReactorsResponse = await _reactorApiService.GetCompanyReactors(extraImeisList, token);
            ResponseWrapper<List<ReactorDetailsModel>> result = new ResponseWrapper<List<ReactorDetailsModel>>(companyReactorsResponse.ErrorState);

            if (companyReactorsResponse.IsSuccess)
            {
                result.Result = companyReactorsResponse.Result.Content.Select(r => new ReactorDetailsModel(r)).ToList();
            }

            return result;
        }

        public async Task<ResponseWrapper<ReactorDetailsModel>> GetReactorDetails(string imei, CancellationToken token)
        {
            var getReactorsDetailsResult = await GetReactorsDetails(new List<string>() { imei }, token);
            ResponseWrapper<ReactorDetailsModel> result = new ResponseWrapper<ReactorDetailsModel>(getReactorsDetailsResult.ErrorState);
            if (getReactorsDetailsResult.IsSuccess)
            {
                // The first returned entry, or null when the API returns none for this IMEI.
                result.Result = getReactorsDetailsResult.Result.FirstOrDefault();
            }

            return result;
        }

        public async Task<ResponseWrapper<List<ReactorDetailsModel>>> GetReactorsDetails(List<string> imeis, CancellationToken token)
        {
            var getDevicesResult = await _reactorApiService.GetReactorDetails(imeis, token);
            ResponseWrapper<List<ReactorDetailsModel>> result = new ResponseWrapper<List<ReactorDetailsModel>>(getDevicesResult.ErrorState);
            if (getDevicesResult.IsSuccess)
            {
                result.Result = getDevicesResult.Result.Select(r => new ReactorDetailsModel(r)).ToList();
            }

            return result;
        }

        /// <summary>
        /// Returns true when at least one database row was removed. Only reactors that are
        /// KeyInvalid, belong to the company and are under user control count. IMEIs are compared
        /// with exact, case-sensitive string equality.
        /// </summary>
        private bool DeleteReactorsFromDbIfHasAssignedInvalidReactor(List<DashboardReactorModel> dashboardReactors, List<ReactorDetailsModel> reactorDetails)
        {
            List<DashboardReactorModel> keyInvalidReactors = dashboardReactors.Where(r => r.CurrentStatus == ReactorCurrentStatus.KeyInvalid).ToList();
            bool hasDbModelChange = false;
            foreach (DashboardReactorModel keyInvalidReactor in keyInvalidReactors)
            {
                ReactorDetailsModel details = reactorDetails.FirstOrDefault(r => r.Imei.Equals(keyInvalidReactor.Imei) && r.IsCompanyReactor && r.HasUserControl);

                if (details != null)
                {
                    ReactorModel dbReactor = _deviceDataManager.FindReactorInDatabase(details.Imei);

                    if (dbReactor != null)
                    {
                        hasDbModelChange = true;
                        _deviceDataManager.RemoveReactorFromDatabase(dbReactor);
                    }
                }
            }

            return hasDbModelChange;
        }

        /// <summary>
        /// Works on the list it is given, adding to it and changing its entries in place, and then
        /// returns a copy of it.
        /// </summary>
        private List<ReactorDetailsModel> AddNonCompanyReactorsOrUpdateKeyFromDbModel(bool useDefaultFilter, List<ReactorDetailsModel> reactorsDetails, List<ReactorModel> reactorDbModels)
        {
            List<ReactorDetailsModel> result = reactorsDetails;
            foreach (ReactorModel dbReactor in reactorDbModels)
            {
                ReactorDetailsModel details = result.FirstOrDefault(r => r.Imei == dbReactor.IMEI);

                if (details == null)
                {
                    // A stored reactor missing from the API answer is added from its database row,
                    // unless this is a filtered fetch and FilterService holds a default filter. In
                    // that case the API answer alone decides the list.
                    if (!useDefaultFilter || !_filterService.HasDefaultFilter)
                    {
                        result.Add(new ReactorDetailsModel(dbReactor));
                    }
                }
                else
                {
                    // Matched entries take HasUserControl from the database. The stored key
                    // replaces the API key when the API key is empty or the user has control. For
                    // example, a stored reactor with key K and user control, returned by the API
                    // with key K2, ends up with K.
                    details.HasUserControl = dbReactor.HasUserControl;
                    if (string.IsNullOrEmpty(details.Key) || details.HasUserControl)
                    {
                        details.Key = dbReactor.DeviceKey;
                    }
                }
            }

            return result.ToList();
        }
    }
}

/*
 * Supplies the list of country codes for the current culture. It reads a local cache kept per
 * culture first and falls back to the user API. On a cache miss it refreshes the Cognito token,
 * fetches the countries, moves the United States to the front and saves the list, so later calls
 * for the same culture are served locally. Failures come back in the ResponseWrapper as an error
 * state and message, not as an exception.
 */
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.Services.Api;
using MvvmCross;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Resources;

namespace Reactor.Common.Services
{
    public class CountryCodeService
    {
        #region Fields
        private readonly IDbService _dbService;
        private readonly IUserApiService _userApiService;
        private readonly ICognitoApiService _cognitoApiService;
        #endregion

        #region Class Methods
        public static CountryCodeService Instance => Mvx.IoCProvider.Resolve<CountryCodeService>();

        public CountryCodeService(IDbService dbService,
            IUserApiService userApiService,
            ICognitoApiService cognitoApiService)
        {
            _dbService = dbService;
            _userApiService = userApiService;
            _cognitoApiService = cognitoApiService;
        }

        public async Task<ResponseWrapper<List<CountryCodeModel>>> GetCountryCodes(CancellationToken token)
        {
            // Starts as success, and only the failure branches overwrite the state, so a cache hit
            // or an API result needs no extra assignment.
            var result = new ResponseWrapper<List<CountryCodeModel>>(ErrorState.Success);
            // With no culture set in app settings, the default language serves as both the cache
            // key and the API parameter.
            var culture = AppSettings.Instance.CurrentCulture ?? CultureHelper.GetDefaultLanguage();
            var dbCountryCodes = _dbService.CountryCodes.GetCountryCodes(culture);
            if (dbCountryCodes.Any())
                result.Result = dbCountryCodes;
            else if ((await _cognitoApiService.UpdateToken(CancellationToken.None)).IsSuccess)
            {
                // Only reached after the token refresh succeeded. That refresh ignores the
                // caller's cancellation token, while this request honours it.
                ResponseWrapper<List<Models.Api.CountryCodeResponseModel>> apiCountryCodes = await _userApiService.GetCountries(culture, token);
                // A successful response with no countries falls to the error branch, as the
                // service being unavailable. Nothing is cached then, so the next call tries the API
                // again.
                if (apiCountryCodes.IsSuccess && apiCountryCodes.Result.Any())
                {
                    var list = apiCountryCodes.Result.Select(c => new CountryCodeModel(c)).ToList();
                    // Moves the US entry to the front: [CA, US, MX] becomes [US, CA, MX]. A list
                    // without US keeps the API order.
                    var unitedStates = list.FirstOrDefault(c => c.CountryCode == "US");
                    if (unitedStates != null)
                        if (list.Remove(unitedStates))
                            list.Insert(0, unitedStates);
                    _dbService.CountryCodes.SaveCountryCodes(culture, list);
                    result.Result = list;
                }
                else
                {
                    // An API failure passes its own error state and message through unchanged.
                    result.ErrorState = apiCountryCodes.IsSuccess ? ErrorState.ServiceUnavailable : apiCountryCodes.ErrorState;
                    result.Error = apiCountryCodes.IsSuccess ? StringRes.ServiceUnavailable : apiCountryCodes.Error;
                }
            }
            else
            {
                // Reached when the token refresh fails, so no country request is made.
                result.ErrorState = ErrorState.ServiceUnavailable;
                result.Error = StringRes.ServiceUnavailable;
            }
            return result;
        }
        #endregion
    }
}

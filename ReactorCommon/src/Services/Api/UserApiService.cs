/*
 * Calls the user service for account and company-profile operations: checking and confirming email
 * registration, updating personal info, fetching and switching company profiles, listing
 * invitations and listing countries. Every method builds a URL under UserDataUrl and makes one
 * call through a disposable API service. It then maps ResponseType to an ErrorState on a new
 * ResponseWrapper, setting a localized message for NoInternet. The overridden CreateApiService
 * puts the stored user token into the Authorization header whenever a user identity exists. The
 * two lookups that may run without one pass an app-level bearer token and use the anonymous call
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Api.Users;
using Reactor.Common.Models.User;

namespace Reactor.Common.Services.Api
{
    public class UserApiService : BaseDataManager, IUserApiService
    {
        /// <summary>
        /// Used before login, so the request goes through the anonymous call with the app-level
        /// bearer token instead of a user token. The email is escaped into the query.
        /// </summary>
        public async Task<ResponseWrapper<bool>> IsEmailRegistered(string email, CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/user/is-registered?email=" + Uri.EscapeDataString(email);
            var customHeaders = new Dictionary<string, string>
            {
                {HttpRequestHeader.Authorization.ToString(), "Bearer " + AppSettings.Instance.AppAccessToken}
            };
            using (var apiService = CreateApiService(customHeaders))
            {
                var responseMessage = await apiService.AnonimousCallApi<bool>(uri, RequestType.GET, string.Empty, token);

                var getResult = new ResponseWrapper<bool>();

                // Only Success copies the server's boolean. Every failure leaves Result
                // unassigned, so check ErrorState before treating Result as the answer.
                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        getResult.Result = responseMessage.Result;
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    // The message is the generic ServiceUnavailable text, whatever state the
                    // helper maps the type to.
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        getResult.Error = Resources.StringRes.ServiceUnavailable;
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Confirms a registration code with a PUT and an empty body. Code and email are escaped
        /// into the query string.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ConfirmRegister(string email, string code, CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/user/confirm?confirmCode=" + Uri.EscapeDataString(code) + "&" + "userEmail=" + Uri.EscapeDataString(email);
            using (var apiService = CreateApiService())
            {
                // Unlike IsEmailRegistered, this goes through the regular call and the overridden
                // CreateApiService. A stored user token, if any, is attached, and no app-level
                // bearer header is added.
                var responseMessage = await apiService.CallApi<bool>(uri, RequestType.PUT, string.Empty, token, false, true, true);

                var getResult = new ResponseWrapper<bool>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        getResult.Result = responseMessage.Result;
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        getResult.Error = Resources.StringRes.ServiceUnavailable;
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Sends the editable profile fields as a PUT to the user's resource, keyed by
        /// personalInfo.Id, and rebuilds a PersonalInfo from the server's response.
        /// </summary>
        public async Task<ResponseWrapper<PersonalInfo>> UpdatePersonalInfo(PersonalInfo personalInfo, CancellationToken token)
        {
            var adapter = new PersonalInfoRequestModel
            {
                Email = personalInfo.Email,
                FirstName = personalInfo.FirstName,
                LastName = personalInfo.LastName,
                Language = personalInfo.Language,
                Country = personalInfo.Country,
                Phone = personalInfo.Phone,
                IsSubscriptionEnabled = personalInfo.IsEmailSubscription
            };
            var content = JsonConvert.SerializeObject(adapter);

            var uri = CurrentEnvironment.UserDataUrl + "/user-service/user/" + personalInfo.Id;
            using (var apiService = CreateApiService())
            {
                var responseMessage = await apiService.CallApi<PersonalInfoResponseModel>(uri, RequestType.PUT, content, token, true, true, true);

                var getResult = new ResponseWrapper<PersonalInfo>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        // ActiveCompanyProfileId is not read from the response. It is copied from
                        // the locally stored PersonalInfo, so that object must be non-null when
                        // the call succeeds.
                        getResult.Result = new PersonalInfo(responseMessage.Result.Id, responseMessage.Result.Email, responseMessage.Result.FirstName, responseMessage.Result.LastName,
                            responseMessage.Result.Language, responseMessage.Result.Country, responseMessage.Result.Phone, UserSettingsService.Instance.PersonalInfo.ActiveCompanyProfileId,
                            responseMessage.Result.IsSubscriptionEnabled);
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    // Unlike the NoInternet case, no Error text is set here, so callers see only
                    // the mapped state. The same holds in the later profile, invitation and
                    // country methods.
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Posts the device's local time zone to the post-login endpoint and returns the active
        /// company profile reported in the response.
        /// </summary>
        public async Task<ResponseWrapper<CompanyProfile>> GetActiveCompanyProfile(CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/gam-actuator/post-login";
            using (var apiService = CreateApiService())
            {
                // TimeZoneInfo.ToString returns the zone's display name, not its Id, so the body
                // is {"timezone": "<display name>"}.
                var body = new Dictionary<string, string>() { { "timezone", System.TimeZoneInfo.Local.ToString() } };
                var content = JsonConvert.SerializeObject(body);
                var responseMessage = await apiService.CallApi<ActiveProfileResponseModel>(uri, RequestType.POST,  content, token, true, true, true);

                var getResult = new ResponseWrapper<CompanyProfile>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        // Success with no profile in the response still yields ErrorState.Success
                        // but a null Result. Callers must check Result for null even on success.
                        if (responseMessage?.Result?.CompanyProfileRequestModel != null)
                        {
                            var profile = responseMessage.Result.CompanyProfileRequestModel;
                            getResult.Result = new CompanyProfile(profile.CompanyId, profile.CompanyName, profile.CompanyStatus, profile.ProfileId, profile.Role);
                        }
                        else
                        {
                            getResult.Result = null;
                        }
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        getResult.Error = Resources.StringRes.ServiceUnavailable;
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Requests the profile list with isAvailable=false and converts each entry to a
        /// CompanyProfile, keeping the server's order.
        /// </summary>
        public async Task<ResponseWrapper<List<CompanyProfile>>> GetAvailableCompanies(CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/profile/my?isAvailable=false";
            using (var apiService = CreateApiService())
            {
                var responseMessage = await apiService.CallApi<ContentCompanyProfilesRequestModel>(uri, RequestType.GET, string.Empty, token, true, true, true);

                var getResult = new ResponseWrapper<List<CompanyProfile>>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        // An empty Content list leaves Result unassigned rather than setting an
                        // empty list, so Success can arrive with no list.
                        if (responseMessage.Result.Content.Any())
                        {
                            getResult.Result = responseMessage.Result.Content.Select(c => new CompanyProfile(c.CompanyId, c.CompanyName, c.CompanyStatus, c.ProfileId, c.Role)).ToList();
                        }

                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Switches the active profile with a PUT whose response body is read as object and then
        /// ignored. Result is true only on Success, so it mirrors ErrorState.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ActivateCompanyProfile(string profileId, CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/profile/switch" + "?profileId=" + profileId;
            using (var apiService = CreateApiService())
            {
                var responseMessage = await apiService.CallApi<object>(uri, RequestType.PUT, string.Empty, token, true, true, true);

                var getResult = new ResponseWrapper<bool>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        getResult.Result = true;
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Returns the server's invitation model for the given user id unchanged; no conversion
        /// happens here.
        /// </summary>
        public async Task<ResponseWrapper<InvitationInfoResponseModel>> GetInvitationsForUser(string userId, CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/company-invite" + "?invitedUserId=" + userId;
            using (var apiService = CreateApiService())
            {
                var responseMessage = await apiService.CallApi<InvitationInfoResponseModel>(uri, RequestType.GET, string.Empty, token, true, true, true);

                var getResult = new ResponseWrapper<InvitationInfoResponseModel>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        getResult.Result = responseMessage.Result;
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Like IsEmailRegistered, this sends the app-level bearer token through the anonymous
        /// call, so it can run without a user identity. The culture value goes into the lang query
        /// parameter.
        /// </summary>
        public async Task<ResponseWrapper<List<CountryCodeResponseModel>>> GetCountries(string culture, CancellationToken token)
        {
            var uri = CurrentEnvironment.UserDataUrl + "/user-service/service/country/list?lang=" + culture;
            var customHeaders = new Dictionary<string, string>
            {
                { HttpRequestHeader.Authorization.ToString(), "Bearer " + AppSettings.Instance.AppAccessToken}
            };
            using (var apiService = CreateApiService(customHeaders))
            {
                var responseMessage = await apiService.AnonimousCallApi<List<CountryCodeResponseModel>>(uri, RequestType.GET, string.Empty, token);

                var getResult = new ResponseWrapper<List<CountryCodeResponseModel>>();

                switch (responseMessage.ResponseStatus.ResponseType)
                {
                    case ResponseType.Success:
                        getResult.ErrorState = ErrorState.Success;
                        // An empty country list leaves Result unassigned, as in
                        // GetAvailableCompanies.
                        if (responseMessage.Result.Any())
                        {
                            getResult.Result = responseMessage.Result.ToList();
                        }
                        break;
                    case ResponseType.NoInternet:
                        getResult.ErrorState = ErrorState.NoInternet;
                        getResult.Error = Resources.StringRes.NoInternetConnection;
                        break;
                    default:
                        getResult.ErrorState = CheckDefaultResponseStatus(responseMessage.ResponseStatus.ResponseType);
                        break;
                }

                return getResult;
            }
        }

        /// <summary>
        /// Adds the user's authorization to each API service this class creates. After the base
        /// class builds the service with any custom headers, the Authorization entry is set to the
        /// stored token whenever UserSettingsService has an identity. The token is written as
        /// stored, with no Bearer prefix added here. Because this assignment runs last, it replaces
        /// any value Headers already holds under that key. With no identity, Headers is left as the
        /// base produced it.
        /// </summary>
        protected override IApiService CreateApiService(Dictionary<string, string> customHeaders = null)
        {
            var apiService = base.CreateApiService(customHeaders);

            if (UserSettingsService.Instance.UserIdentity != null)
            {
                apiService.Headers[HttpRequestHeader.Authorization.ToString()] = UserSettingsService.Instance.UserIdentity.AuthorizationToken;
            }

            return apiService;
        }
    }
}

/*
 * Wraps the reactor-service and device-data endpoints used to assign reactors to a company and to
 * load reactor lists and dashboard data. Most methods call UserDataUrl endpoints with the user's
 * authorization token and map the response type to Success, NoInternet or
 * CheckDefaultResponseStatus. GetReactorDetails instead works without a user login. It makes sure
 * an app token exists, fetching one through ICognitoApiService when the stored value is empty, and
 * sends it as a Bearer header. GetDashboardReactors posts per-device tokens to DeviceDataUrl. On
 * success it hands the valid reactors' system types to IAwsManager, and it maps failures to
 * DataInvalid in its own way.
 */
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Api.Reactors;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services.Api
{
    public class ReactorApiService : BaseDataManager, IReactorApiService
    {
        /// <summary>
        /// Make assignment request about reactor
        /// </summary>
        /// <param name="imei">Imei</param>
        /// <param name="name">Name of reactor</param>
        /// <param name="key">Device key of reactor</param>
        /// <param name="model">Device model</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Returns assignment request result</returns>
        public async Task<ResponseWrapper<ReactorDetailsResponseModel>> RequestAssignment(string imei, string key, string name, string model, CancellationToken token)
        {
            // Assignment is a POST whose JSON body carries the IMEI, device key, name and model; a
            // successful reply holds the assigned reactor's details.
            var assignmentData = new AssignReactorRequestModel
            {
                Imei = imei,
                Name = name,
                Key = key,
                Model = model
            };

            var payloadJson = JsonConvert.SerializeObject(assignmentData);

			var endPoint = $"{CurrentEnvironment.UserDataUrl}/reactor-service/reactor/assignment";

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
				var response = await apiService.CallApi<ReactorDetailsResponseModel>(endPoint, RequestType.POST, payloadJson, token);

				var responseWrapper = new ResponseWrapper<ReactorDetailsResponseModel>();

				// Only Success copies the response body into the wrapper; NoInternet also sets a
				// localized message.
				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						responseWrapper.ErrorState = ErrorState.Success;
						responseWrapper.Result = response.Result;
						break;
					case ResponseType.NoInternet:
						responseWrapper.ErrorState = ErrorState.NoInternet;
						responseWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						responseWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				return responseWrapper;
			}
        }

        /// <summary>
        /// Request confirm reactor assignment
        /// </summary>
        /// <param name="companyId">Id of the company</param>
        /// <param name="reactorId">Id of the reactor</param>
        /// <param name="key">Device readkey</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Returns confirm reactor assignment request result</returns>
        public async Task<ResponseWrapper<ReactorDetailsResponseModel>> ConfirmAssignment(string companyId, string reactorId, string key, CancellationToken token)
        {
			// Unlike RequestAssignment, the confirmation sends its three values as query
			// parameters, with the key named readKey, and uses an empty PUT body.
			var endPoint = $"{CurrentEnvironment.UserDataUrl}/reactor-service/reactor/assignment/confirm?companyId={companyId}&reactorId={reactorId}&readKey={key}";

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
				var response = await apiService.CallApi<ReactorDetailsResponseModel>(endPoint, RequestType.PUT, string.Empty, token);

				var responseWrapper = new ResponseWrapper<ReactorDetailsResponseModel>();

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						responseWrapper.ErrorState = ErrorState.Success;
						responseWrapper.Result = response.Result;
						break;
					case ResponseType.NoInternet:
						responseWrapper.ErrorState = ErrorState.NoInternet;
						responseWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						responseWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				return responseWrapper;
			}
        }

		/// <summary>
		/// Get reactor details for the given imeis
		/// </summary>
		/// <param name="token">Cancellation token</param>
		/// <returns>Returns reactor details</returns>
		public async Task<ResponseWrapper<List<ReactorDetailsResponseModel>>> GetReactorDetails(List<string> imeis, CancellationToken token)
		{
			var resultWrapper = new ResponseWrapper<List<ReactorDetailsResponseModel>>();

			// The app token is fetched only when none is stored; an existing stored token is
			// reused without a refresh.
			if (string.IsNullOrEmpty(AppSettings.Instance.AppAccessToken))
			{
				var response = await MvvmCross.Mvx.IoCProvider.Resolve<ICognitoApiService>().UpdateToken(token);
				// A failed token fetch ends the call early with InternalServerError, without
				// contacting the reactor service.
				if(!response.IsSuccess)
				{
					resultWrapper.ErrorState = ErrorState.InternalServerError;
					resultWrapper.Error = StringRes.InternalServerError;
					return resultWrapper;
				}
			}

			// The header is built by hand instead of using
			// CreateApiServiceWithUserAuthorizationToken, so this lookup runs with the app token
			// rather than a user's.
			var anonimousHeaders = new Dictionary<string, string>();
			anonimousHeaders.Add(HttpRequestHeader.Authorization.ToString(), "Bearer " + AppSettings.Instance.AppAccessToken);

			using (var apiService = CreateApiService(anonimousHeaders))
			{
				// Each IMEI becomes its own repeated query parameter, e.g. ["111", "222"] gives
				// "imeis=111&imeis=222"; an empty list leaves nothing after "search?".
				var imeisString = string.Join("&", imeis.Select(i => $"imeis={i}"));
				var endPoint = $"{CurrentEnvironment.UserDataUrl}/reactor-service/reactor/search?{imeisString}";
				var response = await apiService.AnonimousCallApi<List<ReactorDetailsResponseModel>>(endPoint, RequestType.GET, string.Empty, token);

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						resultWrapper.ErrorState = ErrorState.Success;
						resultWrapper.Result = response.Result;
						break;
					case ResponseType.NoInternet:
						resultWrapper.ErrorState = ErrorState.NoInternet;
						resultWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						resultWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				return resultWrapper;
			}
		}

		/// <summary>
		/// Gets the company reactors
		/// </summary>
		/// <returns>The company reactors</returns>
		/// <param name="extraImeis">Extra imeis</param>
		/// <param name="token">Cancellation token</param>
		public async Task<ResponseWrapper<ActiveCompanyReactorsResponseModel>> GetCompanyReactors(List<string> extraImeis, CancellationToken token)
		{
			// Requests the first page of up to 2000 reactors, sorted by name ascending; reactors
			// beyond that size are not fetched by this call.
			var endPoint = $"{CurrentEnvironment.UserDataUrl}/reactor-service/reactor/my/advanced-search?page=0&size=2000&sort=name,asc";

            // The extra IMEIs travel in the JSON body as the Imeis field of PayloadRequestModel,
            // not in the query string.
            var payload = JsonConvert.SerializeObject((new PayloadRequestModel { Imeis = extraImeis }));

			var resultWrapper = new ResponseWrapper<ActiveCompanyReactorsResponseModel>();

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
				// The user's sign-in state is passed as CallApi's fifth argument, where
				// GetDashboardReactors passes false.
				var response = await apiService.CallApi<ActiveCompanyReactorsResponseModel>(endPoint, RequestType.POST, payload, token, UserSettingsService.Instance.IsSignIned);

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						resultWrapper.ErrorState = ErrorState.Success;
						resultWrapper.Result = response.Result;
						break;
					case ResponseType.NoInternet:
						resultWrapper.ErrorState = ErrorState.NoInternet;
						resultWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						resultWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				return resultWrapper;
			}
		}

		/// <summary>
		/// Gets the reactors dashboard data
		/// </summary>
		/// <returns>The dashboard reactors</returns>
		/// <param name="reactors">Reactors</param>
		/// <param name="token">Cancellation token</param>
		public async Task<ResponseWrapper<DashboardDataResponseModel>> GetDashboardReactors(IEnumerable<ReactorCredModel> reactors, CancellationToken token)
		{
			// The dashboard comes from DeviceDataUrl, a different base address from the
			// reactor-service calls.
			var endPoint = $"{CurrentEnvironment.DeviceDataUrl}/multi-dashboard";

			// Each reactor is identified by a device token made from its IMEI and device key. The
			// request also carries the app's three-letter language and its UTC offset in minutes.
			var payloadJson = JsonConvert.SerializeObject(new DashboardRequestModel
			{
				Lang = ThreeLetterLanguage,
				UtcOffsetMinutes = UtcOffsetMinutes,
				Tokens = reactors.Select(r => AuthorizationHelper.GetDeviceToken(r.IMEI, r.DeviceKey)).ToList()
			});

			// Created without the user's authorization token; access rests on the device tokens in
			// the body.
			using (var apiService = CreateApiService())
			{
				var response = await apiService.CallApi<DashboardDataResponseModel>(endPoint, RequestType.POST, payloadJson, token, false);

				var resultWrapper = new ResponseWrapper<DashboardDataResponseModel>(ErrorState.ServiceUnavailable);

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						// A success with a null body is reported as DataInvalid rather than
						// Success.
						if (response.Result != null)
						{
							resultWrapper.Result = response.Result;
							resultWrapper.ErrorState = ErrorState.Success;

							// Reactors whose current status is KeyInvalid are left out. The rest
							// go to IAwsManager as IMEI keys mapped to system types, so only
							// reactors with a valid key are set there.
							var dashboardReactors = resultWrapper.Result.Imeis.Where(x => x.Value.CurrentStatus != ReactorCurrentStatus.KeyInvalid).ToDictionary(x => x.Key, y => y.Value.SystemType);
							MvvmCross.Mvx.IoCProvider.Resolve<IAwsManager>().SetReactors(dashboardReactors);
						}
						else
						{
							resultWrapper.ErrorState = ErrorState.DataInvalid;
						}
						break;
					// Custom and InvalidToken responses both count as data problems. Unlike the
					// other methods there is no NoInternet case here, so that type goes through
					// CheckDefaultResponseStatus.
					case ResponseType.Custom:
						resultWrapper.ErrorState = ErrorState.DataInvalid;
						break;
					case ResponseType.InvalidToken:
						resultWrapper.ErrorState = ErrorState.DataInvalid;
						break;
					default:
						resultWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				// The analytics log fires whenever the final state is DataInvalid: a null body, a
				// Custom response, an invalid token, or DataInvalid returned by
				// CheckDefaultResponseStatus.
				if (resultWrapper.ErrorState == ErrorState.DataInvalid)
				{
					LogDataInvalidException(AnalyticsEvents.DATA_INVALID_EXCEPTION_MULTI_DAHSBOARD, response.ResponseStatus?.CustomError);
				}

				return resultWrapper;
			}
		}

		/// <summary>
		/// Gets the company filtered reactors
		/// </summary>
		/// <returns>The company filtered reactors</returns>
		/// <param name="extraImeis">Extra imeis</param>
		/// <param name="token">Cancellation token</param>
		public async Task<ResponseWrapper<CompanyFilteredReactorsResponseModel>> GetCompanyFilteredReactors(List<string> extraImeis, CancellationToken token)
		{
			// Builds the same repeated imeis query as GetReactorDetails, here appended to the
			// bff/dashboard path; extraImeis must not be null.
			var imeisString = string.Join("&", extraImeis.Select(i => $"imeis={i}"));

			var endPoint = $"{CurrentEnvironment.UserDataUrl}/reactor-service/bff/dashboard?{imeisString}";

			var resultWrapper = new ResponseWrapper<CompanyFilteredReactorsResponseModel>();

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
                // Passes the sign-in state the same way as GetCompanyReactors.
                var response = await apiService.CallApi<CompanyFilteredReactorsResponseModel>(endPoint, RequestType.GET, string.Empty, token, UserSettingsService.Instance.IsSignIned);

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						resultWrapper.ErrorState = ErrorState.Success;
						resultWrapper.Result = response.Result;
						break;
					case ResponseType.NoInternet:
						resultWrapper.ErrorState = ErrorState.NoInternet;
						resultWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						resultWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}

				return resultWrapper;
			}
		}
    }
}

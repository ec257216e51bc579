/*
 * Sends API requests through an injected worker and turns each outcome into a typed response
 * wrapper whose status tells callers what happened. CallApi checks connectivity, can sign the
 * request, then retries while the status reads ServiceUnavailable. Along the way it refreshes auth
 * tokens or resyncs the clock as the status demands. AnonimousCallApi follows the same loop
 * without signing or clock handling. Both paths funnel through CallApiWorker, which maps
 * exceptions and HTTP codes to ResponseType values via CheckWebException. The Headers property
 * exposes the worker's header dictionary, so an authorization header written after a refresh stays
 * in place for every later call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services.Api;
using Xamarin.Essentials;

namespace Reactor.Common.Services
{
    public class ApiService : IApiService, IDisposable
    {
        protected const int CALL_PERIOD = 1000;

        /// <summary>
        /// Does the actual HTTP work and owns the header dictionary; this service disposes it.
        /// </summary>
        private readonly IApiWorker _apiWorker;
        private readonly AmazonSigner _requestSigner;
        private readonly IRealTimeService _realTimeService;

		/// <summary>
		/// The real-time service comes from the MvvmCross container rather than the constructor, so
		/// it must be registered before this service is built.
		/// </summary>
		public ApiService(IApiWorker apiWorker)
        {
            _apiWorker = apiWorker;
            _requestSigner = new AmazonSigner();
            _realTimeService = Mvx.IoCProvider.Resolve<IRealTimeService>();
        }

        /// <summary>
        /// needRefreshToken and needCheckTime gate the two recovery paths; a restart after a
        /// timestamp error passes needCheckTime as false so that path runs at most once per call.
        /// </summary>
        public virtual async Task<ApiResponseWrapper<TResult>> CallApi<TResult>(string url, RequestType requestType,
            string body, CancellationToken token, bool needRefreshToken = true, bool needCheckTime = true, bool signRequest = true)
        {
            // Returns at once without touching the worker when there is no internet.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return new ApiResponseWrapper<TResult>
                {
                    ResponseStatus = {ResponseType = ResponseType.NoInternet}
                };
            }

            if (signRequest)
            {
                // Signs using the corrected clock from the real-time service, so a skewed device
                // clock does not directly produce a bad timestamp.
                _requestSigner.SignRequest(this, url, requestType, body, _realTimeService.DateTime);
            }

            var res = new ApiResponseWrapper<TResult>();

            int countCall = 0;

            // The loop runs only while the status is ServiceUnavailable, so it depends on a fresh
            // wrapper starting in that state; any other result ends it. With three straight
            // ServiceUnavailable results it stops after the third call.
            while (res.ResponseStatus.ResponseType == ResponseType.ServiceUnavailable && countCall < 3)
            {
                countCall++;
                res = await CallApiWorker<TResult>(url, requestType, body,
                    token);
                switch (res.ResponseStatus.ResponseType)
                {
                    case ResponseType.TokenExpired:
                    case ResponseType.InvalidToken:
                        // When refresh is not wanted, the token status is returned as is.
                        if (needRefreshToken)
                        {
                            // On a successful refresh the new token goes into the shared headers
                            // and the request is resent once. A token error on that retry is
                            // returned unchanged because the loop then exits.
                            if ((await Mvx.IoCProvider.Resolve<IAwsAuthorizationService>().RefreshToken(token))
                                .IsSuccess)
                            {
                                Headers[System.Net.HttpRequestHeader.Authorization.ToString()] = UserSettingsService
                                    .Instance.UserIdentity?.AuthorizationToken;
                                res = await CallApiWorker<TResult>(url, requestType, body,
                                    token);
                            }
                            else
                            {
                                // A failed refresh is reported as PasswordChanged so callers can
                                // treat it as needing a new login.
                                res.ResponseStatus.ResponseType = ResponseType.PasswordChanged;
                            }
                        }

                        break;
                    case ResponseType.WrongTimestamp:
                        if (needCheckTime)
                        {
                            await _realTimeService.UpdateRealTimeOffset();

                            // Restarts with needCheckTime false, so a second WrongTimestamp is
                            // returned instead of recursing again. The restart re-signs a signed
                            // call with the updated offset and gets a fresh budget of 3 attempts.
                            return await CallApi<TResult>(url, requestType, body, token, needRefreshToken, false, signRequest);
                        }

                        break;
                }
            }

            if (res.ResponseStatus.ResponseType == ResponseType.ServiceUnavailable)
            {
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent("ServiceUnavailable exception");
            }

            // Cancellation overrides whatever status was reached, including Success.
            if (token.IsCancellationRequested)
            {
                res.ResponseStatus.ResponseType = ResponseType.TokenCancel;
            }

            // Stamps the server-corrected time onto the response; the anonymous path does not set
            // this.
            res.TrueDateTime = _realTimeService.DateTime;

            return res;
        }

        /// <summary>
        /// Unlike CallApi, there is no signing or timestamp handling, and a token error always
        /// triggers a refresh through the Cognito service.
        /// </summary>
        public async Task<ApiResponseWrapper<TResult>> AnonimousCallApi<TResult>(string url, RequestType requestType,
            string body, CancellationToken token)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return new ApiResponseWrapper<TResult>
                {
                    ResponseStatus = {ResponseType = ResponseType.NoInternet}
                };
            }

            var res = new ApiResponseWrapper<TResult>();

            int countCall = 0;

            while (res.ResponseStatus.ResponseType == ResponseType.ServiceUnavailable && countCall < 3)
            {
                countCall++;
                res = await CallApiWorker<TResult>(url, requestType, body,
                    token);
                switch (res.ResponseStatus.ResponseType)
                {
                    case ResponseType.TokenExpired:
                    case ResponseType.InvalidToken:
                        var tokenResponse =
                            await Mvx.IoCProvider.Resolve<ICognitoApiService>().UpdateToken(token);
                        if (tokenResponse.IsSuccess)
                        {
                            // Stores the new access token as a Bearer value in the shared headers,
                            // so later calls reuse it.
                            Headers[System.Net.HttpRequestHeader.Authorization.ToString()] =
                                $"Bearer {tokenResponse.Result.AccessToken}";
                            res = await CallApiWorker<TResult>(url, requestType, body,
                                token);
                        }
                        else
                        {
                            res.ResponseStatus.ResponseType = ResponseType.PasswordChanged;
                        }

                        break;
                }
            }

            if (res.ResponseStatus.ResponseType == ResponseType.ServiceUnavailable)
            {
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent("ServiceUnavailable exception");
            }

            if (token.IsCancellationRequested)
            {
                res.ResponseStatus.ResponseType = ResponseType.TokenCancel;
            }

            return res;
        }

        /// <summary>
        /// Reads and writes go straight to the worker, so assigning a new dictionary replaces the
        /// worker's headers.
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get => _apiWorker.Headers;
            set => _apiWorker.Headers = value;
        }

        /// <summary>
        /// Makes a single attempt and never throws for the caught exception types; every failure
        /// becomes a status on the returned wrapper.
        /// </summary>
        protected async Task<ApiResponseWrapper<TResult>> CallApiWorker<TResult>(string url,
            RequestType requestType, string body, CancellationToken token)
        {
            ApiResponseWrapper<TResult> result = new ApiResponseWrapper<TResult>();
            // A GET still goes out after cancellation, although its status is forced to
            // TokenCancel afterwards.
            if (token.IsCancellationRequested && requestType != RequestType.GET)
            {
                result.ResponseStatus.ResponseType = ResponseType.TokenCancel;
                return result;
            }

            try
            {
                var getResult = await _apiWorker.SendDataAsync<TResult>(url, body, requestType, token);
                result.Result = getResult.Result;
                result.ResponseHeaders = getResult.ResponseHeaders;
                result.ResponseStatus.ResponseType = ResponseType.Success;
            }
            catch (WebException e)
            {
                result.ResponseStatus = CheckWebException(e);
                // Custom (404) and InternalServerError (500) are logged to analytics before being
                // returned.
                if (result.ResponseStatus.ResponseType == ResponseType.Custom || result.ResponseStatus.ResponseType ==ResponseType.InternalServerError)
                {
                    Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent("InternalServerError exception");
                }
            }
            catch (JsonSerializationException e)
            {
                result.ResponseStatus = new ResponseStatus {CustomError = e.Message};
                result.ResponseStatus.ResponseType = ResponseType.DataInvalid;
            }
            catch (JsonReaderException e)
            {
                result.ResponseStatus = new ResponseStatus {CustomError = e.Message};
                result.ResponseStatus.ResponseType = ResponseType.DataInvalid;
            }
            catch (Exception)
            {
                result.ResponseStatus = new ResponseStatus {CustomError = null};

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    result.ResponseStatus.ResponseType = ResponseType.NoInternet;
                    Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent("No internet exception");
                }
                else
                {
                    result.ResponseStatus.ResponseType = ResponseType.ServiceUnavailable;
                }
            }

            if (token.IsCancellationRequested)
            {
                result.ResponseStatus.ResponseType = ResponseType.TokenCancel;
            }

            return result;
        }

        /// <summary>
        /// Starts from ServiceUnavailable with an assumed code of 500, so a failure without an HTTP
        /// response that is not a timeout maps to InternalServerError.
        /// </summary>
        private ResponseStatus CheckWebException(WebException ex)
        {
            var serviceResult = new ResponseStatus();

            serviceResult.ResponseType = ResponseType.ServiceUnavailable;

            var errorCode = 500;

            if (ex.Response is HttpWebResponse response)
            {
                errorCode = (Int32) response.StatusCode;
            }

            // A timeout wins over any status code and leaves CustomError unset.
            if (ex.Status == WebExceptionStatus.Timeout)
            {
                serviceResult.ResponseType = ResponseType.Timeout;
            }
            else
            {
                serviceResult.CustomError = ex.Message;
                switch (errorCode)
                {
                    // 401 becomes TokenExpired, which is what sends the API methods into their
                    // token refresh.
                    case 401:
                        serviceResult.ResponseType = ResponseType.TokenExpired;
                        break;
                    case 400:
                        serviceResult.ResponseType = ResponseType.ServiceUnavailable;
                        break;
                    case 404:
                        serviceResult.ResponseType = ResponseType.Custom;
                        break;
                    case 403:
                        // 403 is split on the message text. A message containing "Signature" gives
                        // WrongSignature; any other 403 becomes WrongTimestamp and makes CallApi
                        // resync the clock.
                        serviceResult.ResponseType = ex.Message.Contains("Signature")
                            ? ResponseType.WrongSignature
                            : ResponseType.WrongTimestamp;
                        break;
                    case 500:
                        serviceResult.ResponseType = ResponseType.InternalServerError;
                        break;
                    case 402:
                    default:
                        serviceResult.ResponseType = ResponseType.ServiceUnavailable;
                        break;
                }
            }

            return serviceResult;
        }

        public void Dispose()
        {
            _apiWorker?.Dispose();
        }
    }
}

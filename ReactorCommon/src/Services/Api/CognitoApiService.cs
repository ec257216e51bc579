/*
 * Fetches an app-level access token from the Cognito OAuth2 token endpoint using the
 * client-credentials grant, and stores it for later anonymous calls. UpdateToken builds a
 * form-encoded POST from the environment's anonymous settings. On a success status it deserializes
 * the body, writes the access token into AppSettings.Instance and saves it. Every failure,
 * including timeouts, cancellation and parse errors, comes back as an InternalServerError wrapper
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api;

namespace Reactor.Common.Services.Api
{
    public class CognitoApiService : BaseDataManager, ICognitoApiService
    {
        public CognitoApiService() { }

        private const string GRANT_TYPE = "grant_type";
        private const string CLIENT_CREDENTIALS = "client_credentials";
        private const string CLIENT_ID = "client_id";
        private const string CLIENT_SECRET = "client_secret";

        /// <summary>
        /// Updates the token requests
        /// </summary>
        /// <returns>The token requests</returns>
        public async Task<ResponseWrapper<AwsResponse>> UpdateToken(CancellationToken token)
        {
            try
            {
                var endPoint = CurrentEnvironment.AwsSecureAnonymousSettings.CognitoAuthUrl + "/oauth2/token";
                using (var httpClient = new HttpClient())
                {
                    // Requests that take longer than 15 seconds throw, and the catch below turns
                    // that into InternalServerError.
                    httpClient.Timeout = new TimeSpan(0, 0, 15);

                    var listOfPostValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>(GRANT_TYPE, CLIENT_CREDENTIALS),
                        new KeyValuePair<string, string>(CLIENT_ID, CurrentEnvironment.AwsSecureAnonymousSettings.ClientId),
                        new KeyValuePair<string, string>(CLIENT_SECRET, CurrentEnvironment.AwsSecureAnonymousSettings.ClientSecret)
                    };

                    using (var content = new FormUrlEncodedContent(listOfPostValues))
                    {
                        // The default headers that FormUrlEncodedContent sets are cleared and
                        // replaced by the ones added here.
                        content.Headers.Clear();
                        content.Headers.Add("Content-Type", " application/x-www-form-urlencoded");
                        content.Headers.Add(GRANT_TYPE, CLIENT_CREDENTIALS);

                        var response = await httpClient.PostAsync(endPoint, content, token);

                        if (response.IsSuccessStatusCode)
                        {
                            var tokenResponse = JsonConvert.DeserializeObject<AwsResponse>(await response.Content.ReadAsStringAsync());

                            // ReactorApiService.GetReactorDetails reads this saved token for its
                            // Bearer header, and calls this method only when the stored value is
                            // null or empty.
                            AppSettings.Instance.AppAccessToken = tokenResponse.AccessToken;

                            AppSettings.Instance.Save();

                            return new ResponseWrapper<AwsResponse>(ErrorState.Success)
                            {
                                Result = tokenResponse
                            };
                        }

                        // A non-success HTTP status leaves the stored token untouched.
                        return new ResponseWrapper<AwsResponse>(ErrorState.InternalServerError);
                    }
                }
            }
            catch(Exception)
            {
                // Cancellation through the token also lands here, so callers never see
                // OperationCanceledException.
                return new ResponseWrapper<AwsResponse>(ErrorState.InternalServerError);
            }
        }


    }
}

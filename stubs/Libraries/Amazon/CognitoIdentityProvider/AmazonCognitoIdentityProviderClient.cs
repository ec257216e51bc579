// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): sends each user pool call as JSON to ReactorCloud.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Amazon.CognitoIdentityProvider.Model;
using Amazon.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Amazon.CognitoIdentityProvider
{
    /// <summary>
    /// Posts each operation to the sign-in service named by REACTOR_COGNITO_URL (JSON 1.1 with an
    /// X-Amz-Target header) and turns a "__type" error answer into the exception of that name.
    /// </summary>
    public class AmazonCognitoIdentityProviderClient : IAmazonCognitoIdentityProvider
    {
        private const string DefaultUrl = "http://127.0.0.1:5080/cognito/";

        private static readonly HttpClient _httpClient = new HttpClient();

        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        /// <summary>
        /// Credentials and region are ignored in this stub. The SDK client uses the region to pick
        /// the service endpoint; here only REACTOR_COGNITO_URL or the default address decides where
        /// calls go.
        /// </summary>
        public AmazonCognitoIdentityProviderClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public Task<SignUpResponse> SignUpAsync(SignUpRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<SignUpResponse>("SignUp", request, cancellationToken);
        }

        public Task<ResendConfirmationCodeResponse> ResendConfirmationCodeAsync(ResendConfirmationCodeRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ResendConfirmationCodeResponse>("ResendConfirmationCode", request, cancellationToken);
        }

        public Task<ForgotPasswordResponse> ForgotPasswordAsync(ForgotPasswordRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ForgotPasswordResponse>("ForgotPassword", request, cancellationToken);
        }

        public Task<ConfirmForgotPasswordResponse> ConfirmForgotPasswordAsync(ConfirmForgotPasswordRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ConfirmForgotPasswordResponse>("ConfirmForgotPassword", request, cancellationToken);
        }

        public Task<ChangePasswordResponse> ChangePasswordAsync(ChangePasswordRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ChangePasswordResponse>("ChangePassword", request, cancellationToken);
        }

        public Task<InitiateAuthResponse> InitiateAuthAsync(InitiateAuthRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<InitiateAuthResponse>("InitiateAuth", request, cancellationToken);
        }

        public Task<GetUserResponse> GetUserAsync(GetUserRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<GetUserResponse>("GetUser", request, cancellationToken);
        }

        private static async Task<T> SendAsync<T>(string operation, object request, CancellationToken cancellationToken) where T : AmazonWebServiceResponse
        {
            var url = Environment.GetEnvironmentVariable("REACTOR_COGNITO_URL");
            using (var message = new HttpRequestMessage(HttpMethod.Post, string.IsNullOrEmpty(url) ? DefaultUrl : url))
            {
                message.Headers.Add("X-Amz-Target", "AWSCognitoIdentityProviderService." + operation);
                message.Content = new StringContent(JsonConvert.SerializeObject(request, _jsonSettings), Encoding.UTF8, "application/x-amz-json-1.1");

                // Each call is sent once in this stub, while the SDK client retries throttled and
                // server-error answers on its own.
                using (var response = await _httpClient.SendAsync(message, cancellationToken).ConfigureAwait(false))
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        var error = JObject.Parse(text);
                        throw CreateException(error.Value<string>("__type"), error.Value<string>("message"));
                    }

                    var result = JsonConvert.DeserializeObject<T>(text);
                    result.HttpStatusCode = response.StatusCode;
                    return result;
                }
            }
        }

        private static AmazonCognitoIdentityProviderException CreateException(string type, string message)
        {
            switch (type)
            {
                case nameof(UserNotFoundException):
                    return new UserNotFoundException(message);
                case nameof(NotAuthorizedException):
                    return new NotAuthorizedException(message);
                case nameof(UserNotConfirmedException):
                    return new UserNotConfirmedException(message);
                case nameof(UsernameExistsException):
                    return new UsernameExistsException(message);
                case nameof(InvalidParameterException):
                    return new InvalidParameterException(message);
                case nameof(ExpiredCodeException):
                    return new ExpiredCodeException(message);
                case nameof(CodeMismatchException):
                    return new CodeMismatchException(message);
                case nameof(InvalidPasswordException):
                    return new InvalidPasswordException(message);
                // Any error type not listed above becomes the base exception here, while the SDK
                // has its own exception class for many more types, such as
                // TooManyRequestsException.
                default:
                    return new AmazonCognitoIdentityProviderException(message);
            }
        }
    }
}

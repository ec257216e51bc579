/*
 * Account operations against the AWS sign-in backend: sign in and sign up, resend confirmation
 * codes, fetch personal info, refresh tokens, and reset or change passwords. Each returns a
 * ResponseWrapper and takes a cancellation token.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models;
using Reactor.Common.Models.User;
using Reactor.Common.Services.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    public interface IAwsAuthorizationService
    {
        Task<ResponseWrapper<bool>> SignIn(string email, string password, bool keepSignIn, CancellationToken token);
        Task<ResponseWrapper<bool>> SignUp(SignUpUserModel userModel, CancellationToken token);
        Task<ResponseWrapper<bool>> ResendConfirmationCode(string email, CancellationToken token = default);
        /// <summary>
        /// refreshOnNotAuthorized defaults to true.
        /// </summary>
        Task<ResponseWrapper<PersonalInfo>> GetPersonalInfo(string email, CancellationToken token, bool refreshOnNotAuthorized = true);
        Task<ResponseWrapper<bool>> RefreshToken(CancellationToken token);
        Task<ResponseWrapper<bool>> ResetPassword(string email, CancellationToken token = default);
        /// <summary>
        /// A password can be changed in two ways: with a confirmation code for an email address, or
        /// with the current password.
        /// </summary>
        Task<ResponseWrapper<bool>> ChangePasswordWithCode(string email, string confirmationCode, string newPassword, CancellationToken token = default);
        Task<ResponseWrapper<bool>> ChangePasswordWithPassword(string currentPassword, string newPassword, CancellationToken token = default);
    }
}

/*
 * Declares the asynchronous user-account calls: registration checks, personal info, company
 * profiles, invitations and country lists. Each call wraps its result in a ResponseWrapper and
 * accepts a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Api.Users;
using Reactor.Common.Models.User;

namespace Reactor.Common.Services.Api
{
    public interface IUserApiService
    {
        /// <summary>
        /// Only ConfirmRegister, UpdatePersonalInfo and GetInvitationsForUser give the token a
        /// default. Every other call requires callers to pass one, even if it is just
        /// CancellationToken.None.
        /// </summary>
        Task<ResponseWrapper<bool>> IsEmailRegistered(string email, CancellationToken token);
        Task<ResponseWrapper<bool>> ConfirmRegister(string email, string code, CancellationToken token = default);
        Task<ResponseWrapper<PersonalInfo>> UpdatePersonalInfo(PersonalInfo personalInfo, CancellationToken token = default);
        Task<ResponseWrapper<CompanyProfile>> GetActiveCompanyProfile(CancellationToken token);
        Task<ResponseWrapper<List<CompanyProfile>>> GetAvailableCompanies(CancellationToken token);
        Task<ResponseWrapper<bool>> ActivateCompanyProfile(string profileId, CancellationToken token);
        Task<ResponseWrapper<InvitationInfoResponseModel>> GetInvitationsForUser(string userId, CancellationToken token = default);
        Task<ResponseWrapper<List<CountryCodeResponseModel>>> GetCountries(string culture,CancellationToken token);
    }
}

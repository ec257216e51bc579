using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Models.User;
using Reactor.Common.Services.Api;

namespace Reactor.Common.Services
{
    /// <summary>
    /// The user's company profiles and the switch of the active one.
    /// </summary>
    public class CompanyService
    {
        private readonly IUserApiService _userApiService;

        public CompanyService(IUserApiService userApiService)
        {
            _userApiService = userApiService;
        }

        /// <summary>
        /// Throws AggregateException with the error text when the list cannot be read.
        /// </summary>
        public async Task<IEnumerable<CompanyProfile>> GetUserCompanies(CancellationToken token = default)
        {
            var companiesWrapper = await _userApiService.GetAvailableCompanies(token);
            if (!companiesWrapper.IsSuccess)
            {
                throw new AggregateException(companiesWrapper.ToStringError());
            }

            return companiesWrapper.Result ?? new List<CompanyProfile>();
        }

        /// <summary>
        /// True when the server switched the active profile.
        /// </summary>
        public async Task<bool> SetActiveCompany(string profileId, CancellationToken token)
        {
            var activateWrapper = await _userApiService.ActivateCompanyProfile(profileId, token);
            return activateWrapper.IsSuccess;
        }
    }
}

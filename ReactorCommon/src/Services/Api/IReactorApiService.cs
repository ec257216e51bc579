/*
 * Remote calls for reactors: assignment, detail lookup for a list of IMEIs, and company or
 * dashboard listings, each wrapped in a ResponseWrapper and cancellable.
 */
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Api.Reactors;
using Reactor.Common.Infrastructure;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Services.Api
{
    public interface IReactorApiService
    {
        /// <summary>
        /// RequestAssignment takes the reactor's IMEI, key, name and model. ConfirmAssignment
        /// instead takes company and reactor ids together with the key.
        /// </summary>
        Task<ResponseWrapper<ReactorDetailsResponseModel>> RequestAssignment(string imei, string key, string name, string model, CancellationToken token);
        Task<ResponseWrapper<ReactorDetailsResponseModel>> ConfirmAssignment(string companyId, string reactorId, string key, CancellationToken token);
        Task<ResponseWrapper<List<ReactorDetailsResponseModel>>> GetReactorDetails(List<string> imeis, CancellationToken token);
        /// <summary>
        /// Both company listings take a list of extra IMEIs, while the dashboard call takes reactor
        /// credential models.
        /// </summary>
        Task<ResponseWrapper<ActiveCompanyReactorsResponseModel>> GetCompanyReactors(List<string> extraImeis, CancellationToken token);
        Task<ResponseWrapper<DashboardDataResponseModel>> GetDashboardReactors(IEnumerable<ReactorCredModel> reactors, CancellationToken token);
        Task<ResponseWrapper<CompanyFilteredReactorsResponseModel>> GetCompanyFilteredReactors(List<string> extraImeis, CancellationToken token);
    }
}

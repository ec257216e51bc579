/*
 * Loads saved filters and sets or clears the default one. Setting needs a filter id, clearing
 * needs none, and both return a wrapped bool.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Filter;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services.Api
{
    public interface IFilterApiService
    {
        Task<ResponseWrapper<List<FilterModel>>> GetFilters(CancellationToken token);
        Task<ResponseWrapper<bool>> SetDefaultFilter(string filterId, CancellationToken token);
        Task<ResponseWrapper<bool>> DeleteDefaultFilter(CancellationToken token);
    }
}

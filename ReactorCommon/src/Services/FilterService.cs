/*
 * Holds the user's default filter in memory and keeps it in step with the filter API. Each API
 * call returns a result wrapper. On success its result is returned and DefaultFilter is updated.
 * On failure an AggregateException carrying the wrapper's error text is thrown and DefaultFilter
 * is left unchanged. ReactorService also writes DefaultFilter when a filtered reactor list reports
 * one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Reactor.Common.Models.Filter;
using Reactor.Common.Services.Api;

namespace Reactor.Common.Services
{
    public class FilterService
    {
        private readonly IFilterApiService _filterApiService;

        /// <summary>
        /// Resolved from the MvvmCross container on every access; whether callers share one object
        /// depends on how it is registered.
        /// </summary>
        public static FilterService Instance => Mvx.IoCProvider.Resolve<FilterService>();

        public bool HasDefaultFilter => DefaultFilter != null;

        public SimpleFilterModel DefaultFilter { get; set; }

        public FilterService(IFilterApiService filterApiService)
        {
            _filterApiService = filterApiService;
        }

        public async Task<List<FilterModel>> GetFilters(CancellationToken token)
        {
            var result = await _filterApiService.GetFilters(token);

            if (result.IsSuccess)
            {
                return result.Result;
            }

            throw new AggregateException(result.ToStringError());
        }

        /// <summary>
        /// A null model or an empty Id means removing the default. Otherwise the model's Id is sent
        /// as the new default.
        /// </summary>
        public Task<bool> SetOrDeleteDefaultFilter(FilterModel filterModel, CancellationToken token)
        {
            if (filterModel == null || string.IsNullOrEmpty(filterModel.Id))
                return DeleteDefaultFilter(token);

            return SetDefaultFilter(filterModel, token);
        }

        private async Task<bool> SetDefaultFilter(FilterModel filterModel, CancellationToken token)
        {
            var result = await _filterApiService.SetDefaultFilter(filterModel.Id, token);

            if (result.IsSuccess)
            {
                // The local copy changes only after the API reports success, and the API's own
                // boolean is what the caller gets back.
                DefaultFilter = new SimpleFilterModel(filterModel.Id, filterModel.Name);
                return result.Result;
            }

            throw new AggregateException(result.ToStringError());
        }

        private async Task<bool> DeleteDefaultFilter(CancellationToken token)
        {
            var result = await _filterApiService.DeleteDefaultFilter(token);

            if (result.IsSuccess)
            {
                ClearDefaultFilter();
                return result.Result;
            }

            throw new AggregateException(result.ToStringError());
        }

        public void ClearDefaultFilter()
        {
            DefaultFilter = null;
        }
    }   
}

/*
 * Reads and changes the signed-in user's saved filters on the reactor service. Each method builds
 * a URL from CurrentEnvironment.UserDataUrl and calls it through an API service that carries the
 * user's authorization token. It then maps the response type into a ResponseWrapper: Success,
 * NoInternet with a localized message, or whatever CheckDefaultResponseStatus picks for other
 * types. Only GetFilters turns the response body into app models. The two bool methods set Result
 * to true on success and ignore the body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Filter;
using Reactor.Common.Resources;

namespace Reactor.Common.Services.Api
{
    public class FilterApiService : BaseDataManager, IFilterApiService
    {
		public async Task<ResponseWrapper<List<FilterModel>>> GetFilters(CancellationToken token)
		{
			var link = $"{CurrentEnvironment.UserDataUrl}/reactor-service/filter/my";

			using(var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
			    var response = await apiService.CallApi<List<Models.Api.Filter.FilterResponseModel>>(link, RequestType.GET, string.Empty, token);

				var responseWrapper = new ResponseWrapper<List<FilterModel>>();

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						responseWrapper.ErrorState = ErrorState.Success;

						// An empty list leaves Result unset while ErrorState is still Success, so
						// callers must handle a success that has no list.
						if (response.Result.Any())
						{
							// Each response filter becomes a FilterModel. Each of its conditions
							// becomes a FilterConditionModel wrapping a ConditionValueModel built
							// from the condition value's Type and Values.
							responseWrapper.Result = response.Result.Select(f => new FilterModel(f.Id, f.Name, f.Default, f.Conditions.Select(c =>
							{
								var conditionValue = new ConditionValueModel(c.Value.Type, c.Value.Values);
								return new FilterConditionModel(c.Id, c.FilterId, c.ConditionId, conditionValue, c.Name);
							}).ToList())).ToList();
						}
						break;
					case ResponseType.NoInternet:
						responseWrapper.ErrorState = ErrorState.NoInternet;
						responseWrapper.Error = StringRes.NoInternetConnection;
						break;
					default:
						// Any other response type is mapped by CheckDefaultResponseStatus, and
						// Error is not set on this path.
						responseWrapper.ErrorState = CheckDefaultResponseStatus(response.ResponseStatus.ResponseType);
						break;
				}
				return responseWrapper;
			}
		}

		public async Task<ResponseWrapper<bool>> SetDefaultFilter(string filterId, CancellationToken token)
		{
			// filterId is inserted into the path as given, and the PUT carries an empty body.
			var link = $"{CurrentEnvironment.UserDataUrl}/reactor-service/filter/{filterId}/default";

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
				var response = await apiService.CallApi<bool>(link, RequestType.PUT, string.Empty, token);

				var responseWrapper = new ResponseWrapper<bool>();

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						responseWrapper.ErrorState = ErrorState.Success;
						responseWrapper.Result = true;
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
		/// Takes no id: the DELETE targets the fixed filter/default path rather than a specific
		/// filter.
		/// </summary>
		public async Task<ResponseWrapper<bool>> DeleteDefaultFilter(CancellationToken token)
		{
			var link = $"{CurrentEnvironment.UserDataUrl}/reactor-service/filter/default";

			using (var apiService = CreateApiServiceWithUserAuthorizationToken())
			{
				var response = await apiService.CallApi<bool>(link, RequestType.DELETE, string.Empty, token);

				var responseWrapper = new ResponseWrapper<bool>();

				switch (response.ResponseStatus.ResponseType)
				{
					case ResponseType.Success:
						responseWrapper.ErrorState = ErrorState.Success;
						responseWrapper.Result = true;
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
    }
}

/*
 * Connects to a reactor by IMEI and key and returns its device data. isAddedAutomatically defaults
 * to false.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    public interface IAuthorizationService
    {
        Task<ResponseWrapper<DeviceDataModel>> Connect(string imei, string key, CancellationToken token, bool isAddedAutomatically = false);
    }
}

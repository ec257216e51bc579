/*
 * Registers device attributes, with or without a registration id, and maintains a reactor list
 * keyed by IMEI.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IAwsManager
    {
        Task RegisterOrUpdateDeviceAttributes(string registrationId);
        Task RegisterOrUpdateDeviceAttributes();
        Task SetReactors(Dictionary<string, string> reactors);
        Task AddReactor(string imei, string systemType);
        Task RemoveReactor(string imei);
    }
}

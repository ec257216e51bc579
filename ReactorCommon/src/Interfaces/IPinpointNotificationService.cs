/*
 * Registers the device for push notifications with the given attribute model and returns the
 * registration response.
 */
using Reactor.Common.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IPinpointNotificationService
    {
        Task<PinpointNotificationResponse> RegisterDevice(PinpointNotificationAttributesModel attributeModel, CancellationToken cancellationToken);
    }
}

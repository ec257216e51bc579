/*
 * Opens the settings screen asynchronously.
 */
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IOpenSettingService
    {
        Task OpenSettings();
    }
}

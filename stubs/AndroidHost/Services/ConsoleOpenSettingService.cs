// Stand-in for the Android OpenSettingService (opens the app's system settings page): prints it.
using System;
using System.Threading.Tasks;
using Reactor.Common.Interfaces;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Prints that the app's settings page would open.
    /// </summary>
    public class ConsoleOpenSettingService : IOpenSettingService
    {
        public Task OpenSettings()
        {
            Console.WriteLine("[settings] app notification settings opened");
            return Task.CompletedTask;
        }
    }
}

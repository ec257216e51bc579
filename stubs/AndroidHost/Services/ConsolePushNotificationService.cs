// Stand-in for the Android PushNotificationService: no push service; notifications count as enabled, and
// the device token is a new GUID.
using System;
using System.Threading.Tasks;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Push permission handling without a push service.
    /// </summary>
    public class ConsolePushNotificationService : PushNotificationServiceAbstract
    {
        public ConsolePushNotificationService(IOpenSettingService openSettingService, IDialogService dialogService)
            : base(openSettingService, dialogService)
        {
        }

        /// <summary>
        /// The device token the push service would give this install.
        /// </summary>
        public string Token { get; } = Guid.NewGuid().ToString();

        public override Task<bool> IsNotificationDisable()
        {
            return Task.FromResult(false);
        }

        public override void RequestNotificationPermission()
        {
            Console.WriteLine("[push] notification permission requested");
        }
    }
}

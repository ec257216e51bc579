/*
 * Reports whether this app's notifications are turned off on Android, asking
 * NotificationManagerCompat through the top activity's application context; the two injected
 * services go unchanged to the base class.
 */
using System.Threading.Tasks;
using Android;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Droid.Helpers;
using AndroidX.Core.App;

namespace Reactor.Droid.Services
{
    public class PushNotificationService : PushNotificationServiceAbstract
    {
        public PushNotificationService(
            IOpenSettingService openSettingService,
            IDialogService dialogService)
            : base(openSettingService, dialogService)
        {
        }

        public override Task<bool> IsNotificationDisable()
        {
            // Negates AreNotificationsEnabled so true means blocked, and wraps the already-known
            // answer in a completed task.
            return Task.FromResult(!NotificationManagerCompat
                .From(ActivityHelper.TopActivity.ApplicationContext).AreNotificationsEnabled());
        }

        public override void RequestNotificationPermission() { }
    }
}

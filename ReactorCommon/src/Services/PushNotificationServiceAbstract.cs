/*
 * Decides when to ask for notification permission, leaving the platform check and the request
 * itself to subclasses. The first call ever only requests permission and saves the current time in
 * AppSettings. After that, once more than Constants.COUNT_DAY_NOTIFY_ENABLE_NOTIFICATION days have
 * passed since the saved time, it checks whether notifications are off. If they are, it offers a
 * dialog that can open the settings screen.
 */
using System;
using System.Threading.Tasks;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;

namespace Reactor.Common.Services
{
    public abstract class PushNotificationServiceAbstract
    {
        private readonly IOpenSettingService _openSettingService;
        private readonly IDialogService _dialogService;

        public abstract Task<bool> IsNotificationDisable();

        public abstract void RequestNotificationPermission();

        public PushNotificationServiceAbstract(IOpenSettingService openSettingService, IDialogService dialogService)
        {
            _openSettingService = openSettingService;
            _dialogService = dialogService;
        }

        public async Task RequestPermissionsOrOpenSettingsIfNeeded()
        {
            DateTime? lastNotificationCheckIsOn = AppSettings.Instance.LastNotificationCheckIsOn;

            if (!lastNotificationCheckIsOn.HasValue)
            {
                RequestNotificationPermission();
                AppSettings.Instance.LastNotificationCheckIsOn = DateTime.Now;
                AppSettings.Instance.Save();
            }
            else if (lastNotificationCheckIsOn.Value.AddDays(Constants.COUNT_DAY_NOTIFY_ENABLE_NOTIFICATION) < DateTime.Now)
            {
                // The time is saved before the dialog shows, so either answer waits another full
                // period. When notifications are on, the time is not updated and this check
                // repeats on every later call.
                if (await IsNotificationDisable())
                {
                    AppSettings.Instance.LastNotificationCheckIsOn = DateTime.Now;
                    AppSettings.Instance.Save();

                    var model = new DialogViewModel(StringRes.NotificationAllow, StringRes.NotificationMessage, StringRes.NotificationOpenSettings, StringRes.NotificationRemindLater, "", true);
                    var result = await _dialogService.ShowAsync(model);

                    if (result.Value)
                    {
                        await _openSettingService.OpenSettings();
                    }
                }
            }
        }
    }
}

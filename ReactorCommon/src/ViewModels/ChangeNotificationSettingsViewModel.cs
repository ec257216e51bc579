/*
 * Builds the alert style list each time the view appears, from the system notification state and
 * the saved style, and applies taps on its rows. ViewAppearing asks the push service whether
 * notifications are disabled and refills the bound collection. The command either opens device
 * settings or moves the single selection to the tapped style and saves it to app settings. Because
 * the list is rebuilt on every appearance, a change made in device settings shows up when the user
 * returns.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Alert style screen: one row for the system switch, then one choice row per style.
    /// </summary>
    public class ChangeNotificationSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only for the system row, whose tap hands the user over to device settings.
        /// </summary>
        private readonly IOpenSettingService _openSettingService;
        private readonly PushNotificationServiceAbstract _pushNotificationService;

        private IMvxCommand _changeNotificationCommand;

        /// <summary>
        /// Created once and refilled in place, so the view stays bound to the same collection
        /// instance.
        /// </summary>
        public MvxObservableCollection<NotificationItemViewModel> NotificationTypes { get; set; } = new MvxObservableCollection<NotificationItemViewModel>();

        public ChangeNotificationSettingsViewModel(IOpenSettingService openSettingService, PushNotificationServiceAbstract pushNotificationService)
        {
            _openSettingService = openSettingService;
            _pushNotificationService = pushNotificationService;

        }

        /// <summary>
        /// Adds nothing to the base; the rows are built in ViewAppearing so the system state is
        /// read again on each appearance.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            PageTitle = StringRes.NotificationSettings;

            // Blocks on the async check, so this runs synchronously while the view appears.
            var isNotificationDisable = _pushNotificationService.IsNotificationDisable().Result;
            var notificationState = isNotificationDisable ? StringRes.Off : StringRes.On;

            // The first row shows the system on or off state. The style rows are enabled only
            // while notifications are on, and the saved style is marked selected.
            var typeList = new List<NotificationItemViewModel>
            {
                new NotificationItemViewModel(NotificationType.Off, StringRes.NotificationSettings, notificationState, 0),
                new NotificationItemViewModel (NotificationType.Sound, 1, !isNotificationDisable, AppSettings.Instance.NotificationType == NotificationType.Sound),
                new NotificationItemViewModel (NotificationType.Vibrate, 1, !isNotificationDisable, AppSettings.Instance.NotificationType == NotificationType.Vibrate),
                new NotificationItemViewModel (NotificationType.Mute, 1, !isNotificationDisable, AppSettings.Instance.NotificationType == NotificationType.Mute)
            };

            // ReplaceWith swaps every row at once, so repeated appearances never stack duplicate
            // rows.
            NotificationTypes.ReplaceWith(typeList);
        }

        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        public IMvxCommand ChangeNotificationCommand =>
                               _changeNotificationCommand ?? (_changeNotificationCommand = new MvvmCross.Commands.MvxCommand<NotificationItemViewModel>((item) =>
                               {
                                   // The system row opens the device settings instead of changing
                                   // the saved style.
                                   if (item.SectionType == NotificationType.Off)
                                   {
                                       _openSettingService.OpenSettings();
                                       return;
                                   }

                                   // Clears the old selection before marking the tapped row, so at
                                   // most one style is selected; with no prior selection only the
                                   // new row is marked.
                                   var selectedItem = NotificationTypes.FirstOrDefault(x => x.Selected);
                                   if (selectedItem != null)
                                   {
                                       selectedItem.Selected = false;
                                   }

                                   item.Selected = true;
                                   // Saved at once so the next appearance preselects this style.
                                   AppSettings.Instance.NotificationType = item.SectionType;
                                   AppSettings.Instance.Save();
                               }));
    }
}

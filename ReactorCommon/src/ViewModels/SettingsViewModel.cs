/*
 * Builds the settings menu and routes taps on its rows. Each ViewAppearing rebuilds the rows, so
 * values changed on child screens show up when the user returns. SettingsCommand passes the tapped
 * row to ShowSettings, which picks a screen or the system settings by SectionType. OnBackPressed
 * goes to the dashboard and tells the menu to highlight it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SettingsViewModel : BaseViewModel, IRootMenuViewModel
    {
        private readonly IOpenSettingService _openSettingService;
        private readonly IMvxMessenger _messenger;
        private readonly PushNotificationServiceAbstract _pushNotificationService;

        public MvxObservableCollection<SettingItemViewModel> SettingsSource { get; set; } = new MvxObservableCollection<SettingItemViewModel>();

        public SettingsViewModel(IOpenSettingService openSettingService, IMvxMessenger messenger, PushNotificationServiceAbstract pushNotificationService)
        {
            _openSettingService = openSettingService;
            _messenger = messenger;
            _pushNotificationService = pushNotificationService;
        }

        private MvxCommand<SettingItemViewModel> _settingsCommand;
        /// <summary>
        /// Created on first read and cached.
        /// </summary>
        public MvxCommand<SettingItemViewModel> SettingsCommand => _settingsCommand ?? (_settingsCommand = new MvxCommand<SettingItemViewModel>(async model =>
        {
            await ShowSettings(model);
        }));

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            InitContent();
        }

        /// <summary>
        /// Rows with no matching case, such as Version, do nothing when tapped.
        /// </summary>
        private async Task ShowSettings(SettingItemViewModel model)
        {
            switch (model.SectionType)
            {
                case SettingSectionType.Language:
                    await ChangeLanguage();
                    break;
                case SettingSectionType.Tutorial:
                    await ShowTutorial();
                    break;
                case SettingSectionType.TermsOfUse:
                    await ShowTermsOfUse();
                    break;
                case SettingSectionType.SettingsNotificationIOS:
                    await ShowSystemSettings();
                    break;
                case SettingSectionType.SettingsNotificationDroid:
                    await ShowNotificationSettings();
                    break;
            }
        }

        private void InitContent()
        {
            PageTitle = StringRes.Settings;
            ConfigureSettingsItems();
        }

        private void ConfigureSettingsItems()
        {

            // StringRes.Culture is used when it is set; otherwise the device culture name is used,
            // for example "de-DE".
            var currentLangName = StringRes.Culture != null ? StringRes.Culture.Name : CultureInfo.CurrentCulture.Name;
            // Matches the name against each GalbenixLanguage value's Name(); if none matches,
            // FirstOrDefault returns the enum's default value, and that value is displayed.
            var currentLanguageType = typeof(GalbenixLanguage).GetEnumValues().Cast<GalbenixLanguage>().FirstOrDefault(x => x.Name() == currentLangName);
            var settings = new List<SettingItemViewModel>()
            {
                new SettingItemViewModel(SettingSectionType.Language, currentLanguageType.Display(), 0)
            };

            // Platform is compared as an exact string, so at most one notification row is added,
            // and none if Platform holds any other value.
            if (AppSettings.Instance.Platform == "iOS")
            {
                settings.Add(new SettingItemViewModel(SettingSectionType.SettingsNotificationIOS, 0));
            }

            if (AppSettings.Instance.Platform == "Android")
            {
                // Waits synchronously for the notification check; the row shows Off when
                // notifications are disabled and the localized notification type otherwise.
                settings.Add(
                    new SettingItemViewModel(SettingSectionType.SettingsNotificationDroid,
                    _pushNotificationService.IsNotificationDisable().Result ?
                    StringRes.Off :
                    AppSettings.Instance.NotificationType.ToLocalizedString(),
                    0)
                );
            }

            // Section numbers group the rows: 0 for language and notifications, 1 for tutorial and
            // terms, 2 for the version.
            settings.AddRange(new List<SettingItemViewModel>()
            {
                new SettingItemViewModel(SettingSectionType.Tutorial, 1),
                new SettingItemViewModel(SettingSectionType.TermsOfUse, 1),
                new SettingItemViewModel(SettingSectionType.Version, AppSettings.Instance.Version, 2)
            });


            // Replacing the whole collection stops rows from piling up across repeated
            // ViewAppearing calls.
            SettingsSource.ReplaceWith(settings);
        }

        private async Task ChangeLanguage()
        {
            await NavigationService.Navigate<ChangeLanguageViewModel>();
        }

        private async Task ShowTutorial()
        {
            await NavigationService.Navigate<TutorialViewModel>();
        }

        private async Task ShowTermsOfUse()
        {
            await NavigationService.Navigate<SettingsTermsOfUseViewModel>();
        }

        private async Task ShowSystemSettings()
        {
            await _openSettingService.OpenSettings();
        }

        private async Task ShowNotificationSettings()
        {
            await NavigationService.Navigate<ChangeNotificationSettingsViewModel>();
        }

        /// <summary>
        /// Back navigates to the dashboard rather than the previous page and publishes the menu
        /// update so Dashboard is marked selected; true is returned after both steps.
        /// </summary>
        public async override Task<bool> OnBackPressed()
        {
            await NavigationService.Navigate<DashboardViewModel>();
            _messenger.Publish(new UpdateSelectedMenuItemMessage(this) { MenuType = MenuType.Dashboard});

            return true;
        }
    }
}

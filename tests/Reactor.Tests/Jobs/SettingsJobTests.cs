using System.Collections.Generic;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J19 settings (language, notifications), J20 tutorial, J21 menu and its web shortcuts.
    /// </summary>
    public class SettingsJobTests
    {
        [Fact]
        public async Task Language_and_notification_style_are_changed_from_settings()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            var menu = OpenMenu(app);
            Tap(app, menu, MenuType.Settings);
            var settings = app.Screen<SettingsViewModel>();
            app.Do("run SettingsCommand 0");
            var languages = app.Screen<ChangeLanguageViewModel>();
            app.Do("run ChangeLanguageCommand " + languages.Languages.FindIndex(l => l.Language == GalbenixLanguage.German));
            Assert.Equal("de", StringRes.Culture.Name);
            app.Until(() => app.Cloud.State.Users[0].Attributes["custom:language"] == "de", "the cloud user's language");

            app.Do("back");
            app.Screen<SettingsViewModel>();
            app.Do("run SettingsCommand 1");
            app.Screen<ChangeNotificationSettingsViewModel>();
            app.Do("run ChangeNotificationCommand 2", "back");
            Assert.Equal(NotificationType.Vibrate, AppSettings.Instance.NotificationType);
            app.Until(() => app.Current == settings && settings.SettingsSource[1].Value == NotificationType.Vibrate.ToLocalizedString(), "the new style in settings");
        }

        [Fact]
        public async Task Tutorial_from_settings_closes_on_its_first_page()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            Tap(app, OpenMenu(app), MenuType.Settings);
            var settings = app.Screen<SettingsViewModel>();
            app.Do("run SettingsCommand 2");
            var tutorial = app.Screen<TutorialViewModel>();
            Assert.Equal(12, tutorial.Pages.Count);
            app.Do("run CloseCommand");
            Assert.Same(settings, app.Screen<SettingsViewModel>());
            Assert.False(tutorial.LastScreenShown);
        }

        [Fact]
        public async Task Menu_navigates_and_opens_map_and_company_pages()
        {
            await using var app = await AppSession.StartAsync();
            var opened = new List<string>();
            Browser.Opened += opened.Add;
            app.SignIn();
            var menu = OpenMenu(app);
            Tap(app, menu, MenuType.Settings);
            app.Screen<SettingsViewModel>();
            Tap(app, menu, MenuType.Reports);
            app.Screen<ReportsListRootViewModel>();
            Tap(app, menu, MenuType.Dashboard);
            app.Screen<DashboardViewModel>();

            Tap(app, menu, MenuType.Map);
            Tap(app, menu, MenuType.Company);
            var web = app.Cloud.Url + "/web";
            var account = "?email=" + AppSession.Email + "&refreshToken=";
            app.Until(() => opened.Count == 2, "two web pages");
            Assert.StartsWith(web + "/reactors/map" + account, opened[0]);
            Assert.StartsWith(web + "/company/p-demo-acme/", opened[1]);
            Assert.Equal(MenuType.Dashboard, menu.SelectedMenuItem.MenuType);
            Assert.IsType<DashboardViewModel>(app.Current);
            Browser.Opened -= opened.Add;
        }

        /// <summary>
        /// Shows the root screen, which opens its menu (the phone's drawer).
        /// </summary>
        private static MenuViewModel OpenMenu(AppSession app)
        {
            app.Host.UiThread.Run(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<RootViewModel>()).GetAwaiter().GetResult();
            return app.Screen<MenuViewModel>();
        }

        /// <summary>
        /// Taps a menu row, as the drawer's list does.
        /// </summary>
        private static void Tap(AppSession app, MenuViewModel menu, MenuType type)
        {
            app.Host.UiThread.Run(() => menu.MenuCommand.Execute(menu.GetMenuItemViewModelByType(type))).GetAwaiter().GetResult();
        }
    }
}

/*
 * Drives the app end to end through an AppSession. Each test signs in, then gives scripted steps
 * to Do ("run", "set", "back", "link") and uses Until to wait for effects that happen
 * asynchronously. Those effects show up in the screens, in the fake cloud's state, in captured
 * console output or in the Browser.Opened event. The first test changes language and notification
 * style. The second reads push registrations from the console. The third checks when the tutorial
 * counts as passed. The fourth follows a start link, menu taps, two web shortcuts and a deep link.
 * Console.Out and Browser.Opened are process-wide, so the tests restore the writer and remove the
 * handler when they finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J19 settings (language, notifications, push registration), J20 tutorial, J21 menu and its web shortcuts.
    /// </summary>
    public class SettingsJobTests
    {
        [Fact]
        public async Task Language_and_notification_style_are_changed_from_settings()
        {
            // await using disposes the session when the test ends, whichever way it ends.
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            // ChooseGerman returns the languages screen. Its title being German right away shows
            // that switching StringRes.Culture also re-reads the open page's strings.
            var languages = app.ChooseGerman();
            Assert.Equal("de", StringRes.Culture.Name);
            Assert.Equal("Sprache ändern", languages.PageTitle);
            // The cloud's user attribute is updated in the background, so it is polled rather than
            // asserted.
            app.Until(() => app.Cloud.State.Users[0].Attributes["custom:language"] == "de", "the cloud user's language");

            app.Do("back");
            var settings = app.Screen<SettingsViewModel>();
            // Row 1 of the settings list is the notification style. The same index is read back
            // from SettingsSource at the end of the test.
            app.Do("run SettingsCommand 1");
            app.Screen<ChangeNotificationSettingsViewModel>();
            // Option 2 on the notification screen is Vibrate, as the next assertion checks.
            app.Do("run ChangeNotificationCommand 2", "back");
            Assert.Equal(NotificationType.Vibrate, AppSettings.Instance.NotificationType);
            // Waits for two things: back must land on the same settings instance, and that
            // instance's row must show the localized name of the new style.
            app.Until(() => app.Current == settings && settings.SettingsSource[1].Value == NotificationType.Vibrate.ToLocalizedString(), "the new style in settings");
        }

        [Fact]
        public async Task Push_registration_carries_the_units_then_the_chosen_language()
        {
            // The original writer is kept so the finally block can put it back. Without that,
            // later tests would keep writing into this StringWriter.
            var console = Console.Out;
            var output = new StringWriter();
            // The app logs from other threads while the predicate below reads the text, so every
            // write and read goes through one synchronized writer.
            var writer = TextWriter.Synchronized(output);
            Console.SetOut(writer);
            try
            {
                await using var app = await AppSession.StartAsync();
                // This is the exact text of the unit list that a registration line must contain,
                // in the order the app prints it.
                var imeis = "Imei=[356938035643809, 356938035643817, 356938035643825, 356938035643833]";
                // The synchronized writer locks itself while it writes.
                Func<string, bool> registered = text => { lock (writer) return output.ToString().Split('\n').Any(l => l.StartsWith("[pinpoint]") && l.Contains(imeis) && l.Contains(text)); };
                app.SignIn();
                // The registration sent at sign-in carries the units together with the starting
                // language.
                app.Until(() => registered("Language=en"), "the units' registration");
                app.ChooseGerman();
                // Choosing German must send a new registration with the same units and the new
                // language.
                app.Until(() => registered("Language=de"), "the registration in German");
            }
            finally
            {
                // Restores the console even when an assertion above fails.
                Console.SetOut(console);
            }
        }

        [Fact]
        public async Task Tutorial_from_settings_is_passed_only_once_its_last_page_shows()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            app.Tap(MenuType.Settings);
            var settings = app.Screen<SettingsViewModel>();
            // Row 2 of the settings list opens the tutorial.
            app.Do("run SettingsCommand 2");
            var tutorial = app.Screen<TutorialViewModel>();
            Assert.Equal(12, tutorial.Pages.Count);
            // Closing on the first page returns to the same settings instance, and the tutorial is
            // not counted as passed.
            app.Do("run CloseCommand");
            Assert.Same(settings, app.Screen<SettingsViewModel>());
            Assert.False(tutorial.LastScreenShown);

            app.Do("run SettingsCommand 2");
            tutorial = app.Screen<TutorialViewModel>();
            // Pages are numbered from 0, so page 11 is the last of the 12. Showing it before
            // closing is what sets LastScreenShown.
            app.Do("run ScreenChanged 11", "run CloseCommand");
            Assert.True(tutorial.LastScreenShown);
            Assert.Same(settings, app.Screen<SettingsViewModel>());
        }

        [Fact]
        public async Task Menu_takes_the_first_start_link_then_navigates_and_opens_map_and_company_pages()
        {
            // The start link selects the Settings menu, so sign-in ends on SettingsViewModel
            // instead of the dashboard.
            await using var app = await AppSession.StartAsync("https://www.connect.example/menu?menu=Settings");
            var opened = new List<string>();
            // Browser.Opened is static. The handler is removed again further down so that later
            // tests don't add to this list.
            Browser.Opened += opened.Add;
            app.SignIn<SettingsViewModel>();
            var menu = (MenuViewModel)app.Host.Presenter.Menu;
            Assert.Equal(MenuType.Settings, menu.SelectedMenuItem.MenuType);
            app.Tap(MenuType.Reports);
            app.Screen<ReportsListRootViewModel>();
            app.Tap(MenuType.Dashboard);
            app.Screen<DashboardViewModel>();

            // Map and Company open pages in the browser and don't change the app's screen. That is
            // why the count of opened pages is what the test waits for.
            app.Tap(MenuType.Map);
            app.Until(() => opened.Count == 1, "the map page");
            app.Tap(MenuType.Company);
            var web = app.Cloud.Url + "/web";
            // The email is escaped as a query value. The refresh token that follows isn't
            // compared, since only the prefix is asserted.
            var account = "?email=" + Uri.EscapeDataString(AppSession.Email) + "&refreshToken=";
            app.Until(() => opened.Count == 2, "the company page");
            Assert.StartsWith(web + "/reactors/map" + account, opened[0]);
            Assert.StartsWith(web + "/company/p-demo-acme/", opened[1]);
            // After both shortcuts, the menu selection and the current screen are still the
            // dashboard from before.
            Assert.Equal(MenuType.Dashboard, menu.SelectedMenuItem.MenuType);
            Assert.IsType<DashboardViewModel>(app.Current);
            Browser.Opened -= opened.Add;

            app.Tap(MenuType.Reports);
            app.Screen<ReportsListRootViewModel>();
            // A unit deep link opens the unit screen on top of the current screen, and the menu
            // selection does not change.
            app.Do("link https://www.connect.example/reactor/location?imei=356938035643809");
            app.Screen<ReactorViewModel>();
            Assert.Equal(MenuType.Dashboard, menu.SelectedMenuItem.MenuType);
            app.Do("back");
            app.Screen<DashboardViewModel>();
            // After going back, menu navigation to Reports still works.
            app.Tap(MenuType.Reports);
            app.Screen<ReportsListRootViewModel>();
        }
    }
}

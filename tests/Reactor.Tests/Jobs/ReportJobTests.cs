/*
 * Tests report flows: configuring a summary report, its background download and listing, opening
 * and deleting the file, and how the form handles a missing reactor, a day count out of range and
 * a Finnish culture. NewSummaryReport and SetDays are shared steps; they open the form and enter
 * the Days value, each waiting until the form reflects the change. The cloud's ReportFiles gains
 * an entry only when the form is accepted. Files are checked on disk under the session's data
 * folder.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.AndroidHost.Services;
using Reactor.Common.Enums;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.ReportConfigurations;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J13 reports: configure, download in the background, list, open and delete.
    /// </summary>
    public class ReportJobTests
    {
        [Fact]
        public async Task Configured_report_downloads_opens_and_deletes()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            // A deep link opens the reports root directly instead of going through the menu.
            app.Do("link https://www.connect.example/?menu=Reports");
            var list = app.Screen<ReportsListRootViewModel>();
            var form = NewSummaryReport(app);
            // The From default is checked as it is displayed under en-US, while the Finnish test
            // checks the value as it is sent.
            Assert.StartsWith("15 Jan 2025 6:00", form.ConfigurationsSource.Single(c => c.ItemId == "from").ResultDisplay);

            // The required reactor is empty: its row is marked and nothing goes to the cloud.
            app.Do("run ConfigurateReportCommand");
            Assert.False(form.ConfigurationsSource.Single(c => c.ItemId == "reactor").IsValid);
            Assert.Empty(app.Cloud.State.ReportFiles);

            // Row 1 of the form is the reactor field.
            app.Do("run SelectConfigurationCommand 1");
            var picker = app.Screen<ConfigurationSingleSelectReactorViewModel>();
            app.Until(() => picker.ItemsSource.Any(r => r.Imei == "356938035643809"), "the reactors to pick");
            // The picker row is found by IMEI, and Done returns to the form with that unit's name
            // filled in.
            app.Do("run SelectCommand " + picker.ItemsSource.ToList().FindIndex(r => r.Imei == "356938035643809"), "run DoneCommand");
            app.Screen<ReportConfigurationViewModel>();
            Assert.Equal("Line 1 E30", form.ConfigurationsSource.Single(c => c.ItemId == "reactor").ResultDisplay);

            // Days past its range: the cloud names the field, and the dialog is titled with it.
            SetDays(app, form, 40);
            app.Do("run ConfigurateReportCommand");
            app.Until(() => ConsoleDialogService.Pending?.Title == "Days", "the dialog titled Days");
            // Dismissing the dialog with OK leaves the form open, and nothing was stored, so the
            // form can be corrected.
            app.Do("answer " + StringRes.OK);
            Assert.Empty(app.Cloud.State.ReportFiles);
            // Seven days is accepted: the form closes back to the list, and exactly one report
            // file appears in the cloud.
            SetDays(app, form, 7);
            app.Do("run ConfigurateReportCommand");
            app.Screen<ReportsListRootViewModel>();
            Assert.Single(app.Cloud.State.ReportFiles);

            // DownloadReportService fetches it on its next 10 s round.
            app.Until(() => list.ReportsSource.Count == 1 && list.ReportsSource[0].StatusType == ReportItemStatusType.Success, "the report downloaded");

            // A new language rebuilds the side menu, whose Reports row still counts the report.
            var menu = (MenuViewModel)app.Host.Presenter.Menu;
            // The count is awaited before the language changes, because it only appears after the
            // download.
            app.Until(() => menu.GetMenuItemViewModelByType(MenuType.Reports).NotViewedReportCount == 1, "the menu's count");
            // ChooseGerman goes through Settings and leaves the language screen on top, so back
            // returns to Settings.
            app.ChooseGerman();
            Assert.Equal(1, menu.GetMenuItemViewModelByType(MenuType.Reports).NotViewedReportCount);
            app.Do("back");
            app.Screen<SettingsViewModel>();
            app.Tap(MenuType.Reports);
            // After navigating away and back through the menu, the list screen is looked up again
            // rather than reusing the earlier reference.
            list = app.Screen<ReportsListRootViewModel>();
            app.Until(() => list.ReportsSource.Count == 1, "the report listed");
            app.Do("run SelectReportCommand 0");
            // Opening a report hands its path to the document picker; TryPeek reads the path
            // without removing it.
            Assert.True(ConsoleDocumentPickerService.Opened.TryPeek(out var path));
            Assert.StartsWith(app.DataFolder, path);
            Assert.Contains("Line 1 E30", File.ReadAllText(path));

            // The answer 0 is an index, which picks the first option of the dialog raised by the
            // action below.
            app.Answers("0");
            // Action 0 of the report's actions deletes it, and the local file is removed with it.
            app.Do("run ShowReportActionsCommand 0", "run ReportActionsSource[0].DoActionCommand");
            app.Until(() => list.ReportsSource.Count == 0, "the report deleted");
            Assert.False(File.Exists(path));
        }

        [Fact]
        public async Task Reports_from_a_unit_preselect_that_unit_and_send_its_dates_on_a_finnish_phone()
        {
            // fi-FI writes times as 6.00; the report's From still goes out as 2025-01-15 6:00.
            await using var app = await AppSession.StartAsync(culture: "fi-FI");
            var dashboard = app.SignIn();
            app.Until(() => !dashboard.IsLoading && dashboard.ReactorsSource.Any(r => r.Imei == "356938035643809"), "the unit");
            app.Do("run ReactorsSource[" + dashboard.ReactorsSource.ToList().FindIndex(r => r.Imei == "356938035643809") + "].ClickCommand");
            var reactor = app.Screen<ReactorViewModel>();
            app.Until(() => !reactor.IsLoading, "the unit's reading");
            app.Do("run MenuToolbarSource[" + reactor.MenuToolbarSource.FindIndex(m => m.MenuType == ReactorMenuType.Reports) + "].DoActionCommand");
            app.Screen<ReportsListViewModel>();
            // A form opened from a unit's report list has that unit preselected, so it is accepted
            // without picking a reactor.
            var form = NewSummaryReport(app);
            Assert.Equal("Line 1 E30", form.ConfigurationsSource.Single(c => c.ItemId == "reactor").ResultDisplay);
            app.Do("run ConfigurateReportCommand");
            app.Screen<ReportsListViewModel>();
            // Single checks that exactly one file was created and returns it, so its from
            // parameter can be read.
            Assert.Equal("2025-01-15 6:00", (string)Assert.Single(app.Cloud.State.ReportFiles).Value["parameters"]["from"]);
        }

        /// <summary>
        /// Enters a number of days in the form's Days picker.
        /// </summary>
        private static void SetDays(AppSession app, ReportConfigurationViewModel form, int days)
        {
            // The Days row is found by its item id rather than by a fixed index.
            app.Do("run SelectConfigurationCommand " + form.ConfigurationsSource.ToList().FindIndex(c => c.ItemId == "days"));
            app.Screen<ConfigurationNumbersViewModel>();
            app.Do("set SelectedNumber " + days, "run DoneCommand");
            // The form row must show the number as the current culture writes an integer.
            app.Until(() => form.ConfigurationsSource.Single(c => c.ItemId == "days").ResultDisplay == days.ToString(), "the days entered");
        }

        /// <summary>
        /// New report, first type (Reactor summary) in the type picker; returns the form.
        /// </summary>
        private static ReportConfigurationViewModel NewSummaryReport(AppSession app)
        {
            // The type picker opens first, and Done without a selection accepts the first type.
            app.Do("run NewReportCommand");
            app.Screen<ConfigurationSingleSelectViewModel>();
            app.Do("run DoneCommand");
            var form = app.Screen<ReportConfigurationViewModel>();
            // More than one row means the fields for the chosen type have loaded.
            app.Until(() => form.ConfigurationsSource.Count > 1, "the report fields");
            return form;
        }
    }
}

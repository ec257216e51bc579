/*
 * Exercises the dashboard list through its sort, filter, refresh and delete commands. Each test
 * runs against its own cloud, whose seeded company holds four reactors. Every test first waits for
 * those four rows, since the list loads after sign-in. Checks then read either the view model's
 * ReactorsSource or the cloud's state directly, and the refresh test edits cloud state under its
 * Sync lock to stand for a change made outside the app.
 */
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.Common.ViewModels;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J6 dashboard: sort, filter, refresh and delete.
    /// </summary>
    public class DashboardJobTests
    {
        [Fact]
        public async Task Sort_by_model_orders_the_list_by_model()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            // Waiting for all four rows first keeps the sort from acting on a list that is still
            // loading.
            app.Until(() => dashboard.ReactorsSource.Count == 4, "the four company reactors");
            app.Do("run ShowSortAndFilterCommand");
            app.Screen<SortAndFilterViewModel>();
            app.Do("run ShowSortCommand");
            app.Screen<SortViewModel>();
            // Index 4 in the sort list is the choice this test expects to order by model;
            // DoneCommand applies it and returns to the dashboard.
            app.Do("run SelectSortTypeCommand 4", "run DoneCommand");
            app.Screen<DashboardViewModel>();
            // Model names compare as text, so E30 comes before E30i, and EXP2i comes before H40.
            app.Until(() => dashboard.ReactorsSource.Select(r => r.SystemType).SequenceEqual(new[] { "E30", "E30i", "EXP2i", "H40" }), "the list by model");
        }

        [Fact]
        public async Task Saved_filter_becomes_the_default_and_the_off_tab_narrows_it_to_units_that_are_off()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            app.Until(() => dashboard.ReactorsSource.Count == 4, "the four company reactors");
            app.Do("run ShowSortAndFilterCommand");
            app.Screen<SortAndFilterViewModel>();
            app.Do("run ShowFiltersCommand");
            var filter = app.Screen<FilterViewModel>();
            // The three rows are the all-systems entry plus the company's two saved filters.
            app.Until(() => filter.FilterSource.Count == 3, "all systems and the two saved filters");
            // Index 1 picks the first saved filter, and Done stores it as the company default,
            // which the cloud record then shows.
            app.Do("run SelectFilterCommand 1", "run DoneCommand");
            app.Screen<DashboardViewModel>();
            app.Until(() => dashboard.ReactorsSource.Count == 2, "only the Reactor 3 units");
            // The cloud keeps each filter as a keyed object, so the id and the default flag are
            // read by key and cast.
            Assert.True((bool)app.Cloud.State.FindCompany("c-acme").Filters.Single(f => (string)f["id"] == "f-r3")["default"]);
            Assert.All(dashboard.ReactorsSource, r => Assert.Contains(r.Imei, new[] { "356938035643825", "356938035643833" }));
            // ChangeFilter 2 selects the off tab, which narrows the two filtered units to the one
            // whose state is off.
            app.Do("run ChangeFilter 2");
            app.Until(() => dashboard.ReactorsSource.Select(r => r.Imei).SequenceEqual(new[] { "356938035643833" }), "only the unit that is off");
        }

        [Fact]
        public async Task Refresh_shows_what_the_cloud_holds_now()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            app.Until(() => dashboard.ReactorsSource.Count == 4 && !dashboard.IsLoading, "the four company reactors");
            // The cloud's state is shared with the server handling the app's requests, so it is
            // changed only inside the Sync lock.
            lock (app.Cloud.State.Sync)
            {
                // Only the cloud changes here; the dashboard shows the new name only after
                // RefreshCommand reloads the list.
                app.Cloud.State.FindReactor("356938035643809").Data["StringSystemName"]["value"] = "Line 9";
            }

            app.Do("run RefreshCommand");
            app.Until(() => dashboard.ReactorsSource.Any(r => r.Name == "Line 9") && !dashboard.IsRefreshing, "the new name");
        }

        [Fact]
        public async Task Delete_confirmed_removes_an_added_unit_and_cancel_keeps_it()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            // No declines assignment; the added unit appears as a fifth row next to the four
            // company reactors.
            app.AddByImei("356938035643841", "5P9M3K7Q2X4W", "No");
            app.Screen<DashboardViewModel>();
            app.Until(() => dashboard.ReactorsSource.Count == 5, "the added unit");

            // Cancel is queued for the confirmation dialog. IsBusy turning false shows the dialog
            // was answered, and the row must still be there.
            app.Answers("Cancel");
            app.Do("run DeleteReactorCommand " + Index(dashboard, "356938035643841"));
            app.Until(() => !dashboard.IsBusy, "the cancelled dialog");
            Assert.Equal(5, dashboard.ReactorsSource.Count);
            app.Answers("Delete");
            app.Do("run DeleteReactorCommand " + Index(dashboard, "356938035643841"));
            app.Until(() => dashboard.ReactorsSource.Count == 4, "the unit gone");
            // A refresh afterwards shows that the delete reached the cloud and was not only a
            // local removal.
            app.Do("run RefreshCommand");
            app.Until(() => !dashboard.IsRefreshing, "the refresh");
            Assert.DoesNotContain(dashboard.ReactorsSource, r => r.Imei == "356938035643841");
        }

        /// <summary>
        /// Returns the row index of an IMEI in the current list, or -1 if it is absent. It is
        /// recomputed before each delete because rows can move.
        /// </summary>
        private static int Index(DashboardViewModel dashboard, string imei)
        {
            return dashboard.ReactorsSource.ToList().FindIndex(r => r.Imei == imei);
        }
    }
}

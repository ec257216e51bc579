/*
 * Tests the tools on a unit's toolbar end to end. The private helpers chain together. OpenUnit
 * waits for the dashboard to list the unit, taps its row by index and waits for the first reading.
 * Tool finds the toolbar entry by menu type and runs it. OpenTool signs in and combines both for
 * the default unit. YieldRun times one run against the IYieldCalculatorService resolved from IoC.
 * It then recomputes the yield from the pump volumes stored in the device database. The contact
 * test reads the mail text that ConsoleEmailService collects.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.LeaderBoard;
using Reactor.AndroidHost.Services;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J12 yield calculator and history, J22 leader board, J23 contact the maker: the Reactor toolbar tools.
    /// </summary>
    public class UnitToolsJobTests
    {
        /// <summary>
        /// The unit used by the leader board, contact and validation tests.
        /// </summary>
        private const string Imei = "356938035643809";
        /// <summary>
        /// The unit used for yield runs; its cycle count keeps advancing between reads.
        /// </summary>
        private const string SprayingImei = "356938035643817";

        [Fact]
        public async Task Two_yield_runs_each_count_their_own_cycles_and_are_listed_in_history()
        {
            await using var app = await AppSession.StartAsync();
            var yield = Tool<YieldCalculatorViewModel>(app, OpenUnit(app, app.SignIn(), SprayingImei), ReactorMenuType.Yeild);
            var calculator = Mvx.IoCProvider.Resolve<IYieldCalculatorService>();
            // The argument is the total number of cloud results expected after this run: 1 here
            // and 2 for the second run.
            var first = YieldRun(app, yield, 1);
            app.Do("run HistoryCommand");
            app.Screen<YieldHistoryViewModel>();
            app.Do("back");
            app.Screen<YieldCalculatorViewModel>();
            // The unit pumps on between the runs: the second Start takes a fresh count, past the first run's last one.
            var lastCount = calculator.GetReactorLocalInfo(SprayingImei).CycleCountEnd;
            await Task.Delay(1500);
            var second = YieldRun(app, yield, 2);
            // CycleCountStart is compared with the end count saved before the pause. A start that
            // reused the old count would not exceed it.
            Assert.True(calculator.GetReactorLocalInfo(SprayingImei).CycleCountStart > lastCount, "the second run counts from its Start");
            app.Do("run HistoryCommand");
            var history = app.Screen<YieldHistoryViewModel>();
            // History lists the newest run first, so the second run's cycles come before the first
            // run's.
            Assert.Equal(new[] { second.Cycles, first.Cycles }, history.Items.Cast<YieldCalculationModel>().Select(i => i.Cycles));
        }

        [Fact]
        public async Task Empty_or_malformed_sizes_are_flagged_and_nothing_is_saved()
        {
            await using var app = await AppSession.StartAsync();
            var yield = OpenTool<YieldCalculatorViewModel>(app, ReactorMenuType.Yeild);
            // Height is malformed and thickness is left empty. The first Calculate reports only
            // the missing field and leaves height marked valid.
            app.Do("set HeightString 1.2.3", "set WidthString 4,5", "run CalculateCommand");
            Assert.Equal(StringRes.RequiredField, yield.AverageThicknessFieldErrorMessage);
            Assert.True(yield.HeightFieldValid);
            // Once thickness is filled in, the format check runs. "1.2.3" is flagged, while "4,5"
            // is accepted for width.
            app.Do("set AverageThicknessString 1", "run CalculateCommand");
            Assert.False(yield.HeightFieldValid);
            Assert.Equal(StringRes.FormatIsIncorrect, yield.HeightFieldErrorMessage);
            Assert.True(yield.WidthFieldValid && yield.AverageThicknessValid);
            // Neither the local history nor the cloud gets a result from the failed calculations.
            Assert.False(yield.AnyYieldsInHistory);
            Assert.Empty(app.Cloud.State.YieldResults);
        }

        [Fact]
        public async Task Leader_board_ranks_the_units_the_cloud_knows()
        {
            await using var app = await AppSession.StartAsync();
            var dashboard = app.SignIn();
            // Opens and leaves a second unit before the one whose leader board is checked.
            OpenUnit(app, dashboard, "356938035643825");
            app.Do("back");
            var board = Tool<LeaderBoardViewModel>(app, OpenUnit(app, dashboard, Imei), ReactorMenuType.LeaderBoard);
            // The boards load asynchronously, and LeaderBoards stays null until then.
            app.Until(() => board.LeaderBoards != null, "the leader boards");
            // The first board ranks lifetime cycles: 884210 before 120300.
            Assert.Equal("Lifetime cycles", ((LeaderBoardHeaderViewModel)board.LeaderBoards[0]).Name);
            // Index 0 is the first board's header, so the next two items are its first and second
            // places.
            var ranks = board.LeaderBoards.Skip(1).Take(2).Cast<LeaderBoardEntryViewModel>().Select(e => e.Place + " " + e.ReactorName);
            Assert.Equal(new[] { "1 Line 1 E30", "2 Rig E30i" }, ranks);
        }

        [Fact]
        public async Task Contact_composes_a_mail_to_the_maker_about_the_unit()
        {
            await using var app = await AppSession.StartAsync();
            OpenTool<ReactorViewModel>(app, ReactorMenuType.ContactGalbenix);
            // Composing the mail goes through ConsoleEmailService, which records the text instead
            // of sending it.
            app.Until(() => ConsoleEmailService.Composed.Count == 1, "the mail");
            ConsoleEmailService.Composed.TryPeek(out var mail);
            // The recorded text starts with the recipient line.
            Assert.StartsWith("to: " + ContactService.GALBENIX_CONTACT_EMAIL, mail);
            Assert.Contains(Imei, mail);
        }

        /// <summary>
        /// Starts a run, ends it once the unit's cycles are counted and calculates 10 x 4 x 1 board
        /// feet; checks the saved run against the app's formula and returns it.
        /// </summary>
        private static YieldCalculationModel YieldRun(AppSession app, YieldCalculatorViewModel yield, int runs)
        {
            var calculator = Mvx.IoCProvider.Resolve<IYieldCalculatorService>();
            // The first StartStop starts a run.
            app.Do("run StartStopCalculationCommand");
            // Waits until the service reports Running with an end count above the start count, and
            // the screen shows the same difference. This makes sure the run being stopped has
            // counted cycles.
            app.Until(() => calculator.GetReactorLocalInfo(SprayingImei) is { YieldState: YieldState.Running } info
                && info.CycleCountEnd > info.CycleCountStart && yield.CyclesDeltaValueString == (info.CycleCountEnd - info.CycleCountStart).ToString(), "counted cycles");
            // The second StartStop ends the run. The sizes then give 10 × 4 × 1 = 40 board feet.
            app.Do("run StartStopCalculationCommand", "set HeightString 10", "set WidthString 4", "set AverageThicknessString 1", "run CalculateCommand");
            app.Until(() => app.Cloud.State.YieldResults.Count == runs, "the yield sent to the cloud");
            // The latest calculation by date is taken as the run just made.
            var saved = calculator.GetYieldCalculations(SprayingImei).OrderBy(c => c.CalculationDateTime).Last();
            var data = Mvx.IoCProvider.Resolve<IDeviceDataManager>().ReadCurrentReactorFromDatabase().DeviceDataModel;
            // Gallons = cycles × (pump volume of tank A + tank B, both in gallons). For example,
            // 100 cycles with 0.02 gallons per pump gives 100 × 0.04 = 4 gallons.
            var gallons = saved.Cycles * (data.TankA.VolumePump.GetValue(VolumeUnit.Gallon, false) + data.TankB.VolumePump.GetValue(VolumeUnit.Gallon, false));
            Assert.True(saved.Cycles > 0);
            // Yield = 40 board feet / gallons, rounded to one decimal. With 4 gallons that is
            // 10.0.
            Assert.Equal((float)Math.Round(40 / gallons, 1), saved.MaterialYield);
            // The "0.#" format drops a zero decimal, so 10.0 is shown as "10" and 12.3 as "12.3".
            app.Until(() => yield.MaterialYieldString == saved.MaterialYield.ToString("0.#"), "the yield shown");
            return saved;
        }

        private static T OpenTool<T>(AppSession app, ReactorMenuType entry) where T : class, IMvxViewModel
        {
            return Tool<T>(app, OpenUnit(app, app.SignIn(), Imei), entry);
        }

        /// <summary>
        /// Taps the unit on the dashboard and waits for its first reading.
        /// </summary>
        private static ReactorViewModel OpenUnit(AppSession app, DashboardViewModel dashboard, string imei)
        {
            app.Screen<DashboardViewModel>();
            app.Until(() => !dashboard.IsLoading && dashboard.ReactorsSource.Any(r => r.Imei == imei), "the unit on the dashboard");
            // The row is addressed by its position in ReactorsSource. The wait above makes sure
            // the unit is there before its index is looked up.
            app.Do("run ReactorsSource[" + dashboard.ReactorsSource.ToList().FindIndex(r => r.Imei == imei) + "].ClickCommand");
            var reactor = app.Screen<ReactorViewModel>();
            app.Until(() => !reactor.IsLoading, "the unit's reading");
            return reactor;
        }

        private static T Tool<T>(AppSession app, ReactorViewModel reactor, ReactorMenuType entry) where T : class, IMvxViewModel
        {
            // The toolbar entry is addressed by its position in MenuToolbarSource, looked up by
            // menu type.
            app.Do("run MenuToolbarSource[" + reactor.MenuToolbarSource.FindIndex(m => m.MenuType == entry) + "].DoActionCommand");
            return app.Screen<T>();
        }
    }
}

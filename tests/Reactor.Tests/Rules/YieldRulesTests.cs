/*
 * Tests for YieldCalculatorService's stored state. Each test instance points HOME at a fresh temp
 * directory, registers a DbService and empties the static queue of scripted dialog answers. One
 * test checks how CalculationProcessHelper uses the dialog when a calculation is in progress. The
 * other checks that history is capped for each IMEI separately. Dispose clears the queue again and
 * deletes the directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Reactor.AndroidHost.Services;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Services;
using Reactor.Common.Services.Db;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The yield calculator's stored state: a running calculation guards adding a unit, and the
    /// history is capped per unit.
    /// </summary>
    public class YieldRulesTests : IDisposable
    {
        private const string Imei = "356938035643900";
        /// <summary>
        /// The GUID gives every test instance its own directory, which Dispose removes.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "reactor-yield-" + Guid.NewGuid().ToString("N"));
        private readonly YieldCalculatorService _yield;

        public YieldRulesTests()
        {
            Directory.CreateDirectory(_home);
            Environment.SetEnvironmentVariable("HOME", _home);
            // Added to the current container: see ApiServiceTests.SetUpIoC.
            Mvx.IoCProvider.RegisterSingleton<IDbService>(new DbService());
            // ScriptedAnswers is static and shared by all tests, so an answer left over from one
            // test would answer the next test's dialog.
            ConsoleDialogService.ScriptedAnswers.Clear();
            _yield = new YieldCalculatorService();
        }

        /// <summary>
        /// Answer "0" is the dialog's Continue button, "1" its Cancel.
        /// </summary>
        [Theory]
        [InlineData(YieldState.Running, "0", true, YieldState.NotStarted)]
        [InlineData(YieldState.Running, "1", false, YieldState.Running)]
        [InlineData(YieldState.Finished, "0", true, YieldState.Finished)]
        public async Task A_running_calculation_is_stopped_only_when_the_user_continues(YieldState state, string answer, bool goOn, YieldState after)
        {
            var info = _yield.GetReactorLocalInfo(Imei);
            info.YieldState = state;
            _yield.UpdateReactorLocalInfo(info);
            // Queues the button the console dialog will return the next time it asks.
            ConsoleDialogService.ScriptedAnswers.Enqueue(answer);

            Assert.Equal(goOn, await CalculationProcessHelper.CheckIfCalculationNotStarted(_yield, new ConsoleDialogService(), Imei));
            // Running with Continue resets the state to NotStarted, while Cancel leaves it Running
            // and returns false. Finished returns true without asking.
            Assert.Equal(after, _yield.GetReactorLocalInfo(Imei).YieldState);
            // Only the Running cases use up the queued answer. In the Finished case it stays
            // queued, so the count is 1.
            Assert.Equal(state == YieldState.Running ? 0 : 1, ConsoleDialogService.ScriptedAnswers.Count);
        }

        [Fact]
        public void History_keeps_the_newest_101_calculations_of_each_unit()
        {
            // A second IMEI with one saved calculation shows the cap counts each unit separately.
            _yield.SaveYieldCalculation(new YieldCalculationModel { IMEI = "356938035643901", Cycles = 1 });
            // 102 saves go over the cap by one, so the oldest (Cycles 1) is dropped.
            for (int cycles = 1; cycles <= 102; cycles++)
            {
                _yield.SaveYieldCalculation(new YieldCalculationModel { IMEI = Imei, Cycles = cycles });
            }

            var kept = _yield.GetYieldCalculations(Imei);
            // Of the 102 saves, 101 are kept and the smallest Cycles left is 2. 2L matches the
            // type of Cycles for the tuple comparison.
            Assert.Equal((101, 2L), (kept.Count, kept.Min(c => c.Cycles)));
            Assert.Single(_yield.GetYieldCalculations("356938035643901"));
        }

        public void Dispose()
        {
            ConsoleDialogService.ScriptedAnswers.Clear();
            // The true flag deletes the directory with everything the store wrote into it.
            Directory.Delete(_home, true);
        }
    }
}

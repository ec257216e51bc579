/*
 * Covers the reactor detail screen: heater switches, setpoints and their limits, pump mode, drum
 * level, events and rename. Each test opens a unit through Open, which signs in, adds the unit by
 * IMEI and key when a key is given, taps its dashboard row and waits for a fresh poll. Commands
 * then run on the ReactorViewModel or on a picker it opens. Results are read back from the cloud's
 * device data through Value, and Menu reaches toolbar entries by type rather than by position.
 */
using System.Linq;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using Reactor.AndroidHost.Services;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels;
using Xunit;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// J7 details and setpoint limits, J8 pump mode, J9 drum level, J10 events, J11 rename.
    /// </summary>
    public class ReactorJobTests
    {
        /// <summary>
        /// These are the IMEIs of two seeded units. E30 is added with a key wherever a test changes
        /// it, while H40 is only opened for reading.
        /// </summary>
        private const string E30 = "356938035643809";
        private const string H40 = "356938035643817";

        [Fact]
        public async Task Heater_switches_and_a_setpoint_reach_the_unit()
        {
            await using var app = await AppSession.StartAsync();
            Open(app, E30, "7F3K9Q2M1X8P");
            // Each heater's command is run in turn, and the cloud must then report that heater's
            // state as False.
            foreach (var heater in new[] { "A", "B", "Hose" })
            {
                app.Do("run TurnOnOffHeater" + heater + "Command");
                app.Until(() => Value(app, E30, "StateHeater" + heater) == "False", "heater " + heater + " off");
            }

            app.Do("run ShowSetPointTemperatureACommand");
            app.Screen<SetPointViewModel>();
            // 150 is set on the picker and sent with Done; Value reads it back from the cloud as
            // the text 150.
            app.Do("set CurrentValue 150", "run DoneCommand");
            app.Until(() => Value(app, E30, "TemperatureHeaterASetpoint") == "150", "the new setpoint");
        }

        [Fact]
        public async Task Pump_mode_and_drum_level_reach_the_unit()
        {
            await using var app = await AppSession.StartAsync();
            Open(app, E30, "7F3K9Q2M1X8P");
            app.Do("run ShowChangePumpModeCommand");
            app.Screen<ChangePumpModeViewModel>();
            // Spray is chosen and confirmed with Done, and ControlModePump is then read back as
            // text.
            app.Do("run SwitchPumpModeToSprayCommand", "run DoneCommand");
            app.Until(() => Value(app, E30, "ControlModePump") == "Spray", "spray mode");

            app.Do("run ChangeDrumALevelCommand");
            app.Screen<ChangeDrumLevelViewModel>();
            app.Do("set CurrentValue 40", "run DoneCommand");
            app.Until(() => Value(app, E30, "LevelTankA") == "40", "drum A at 40");
        }

        [Fact]
        public async Task Events_list_the_alarm_and_open_its_troubleshooting_page()
        {
            await using var app = await AppSession.StartAsync();
            ConsoleWebBrowserTask.Opened.Clear();
            // No key is given because this test only reads the unit's events.
            var reactor = Open(app, H40, null);
            Menu(app, reactor, ReactorMenuType.Events);
            var events = app.Screen<EventsViewModel>();
            // Alerts arrive after the screen opens, so HasAlerts is awaited before index 0 is
            // read.
            app.Until(() => events.HasAlerts, "the alarms");
            Assert.Equal("T6DA", events.Alerts[0].ErrorCode);
            app.Do("run SelectEventCommand 0");
            app.Until(() => ConsoleWebBrowserTask.Opened.Any(), "a page");
            // The troubleshooting page's path ends in the error code in lower case.
            Assert.EndsWith("/reactor-2h/t6da.html", ConsoleWebBrowserTask.Opened.Single());
        }

        [Fact]
        public async Task Rename_sends_the_new_name_and_a_blank_name_restores_the_old_one()
        {
            await using var app = await AppSession.StartAsync();
            var reactor = Open(app, E30, "7F3K9Q2M1X8P");
            Menu(app, reactor, ReactorMenuType.Info);
            var info = app.Screen<InfoViewModel>();
            app.Until(() => info.InfoSource.Count > 0, "the info rows");
            // Row 4 of the info list shows the unit's measurement units as one text.
            Assert.Equal("gal, °F, psi", info.InfoSource[4].Value);
            // Saving an empty name row puts the previous name back in the row and leaves the cloud
            // unchanged.
            app.Do("set InfoSource[0].Value", "run ChangeReactorNameCommand");
            app.Until(() => info.InfoSource[0].Value == "Line 1 E30", "the old name back");
            Assert.Equal("Line 1 E30", Value(app, E30, "StringSystemName"));
            app.Do("set InfoSource[0].Value Line 7", "run ChangeReactorNameCommand");
            app.Screen<ReactorViewModel>();
            // Once the screen returns, the reactor screen's title follows the rename.
            app.Until(() => reactor.PageTitle == "Line 7", "the new title");
            Assert.Equal("Line 7", Value(app, E30, "StringSystemName"));
        }

        /// <summary>
        /// Each row gives an IMEI and the expected first and last values of the temperature B
        /// picker and of the pressure picker.
        /// </summary>
        [Theory]
        [InlineData(E30, 32, 190, 500, 2000)]
        [InlineData(H40, 0, 88, 34.5, 240)]
        public async Task Setpoint_pickers_run_from_the_unit_minimum_to_the_device_maximum(string imei, double tMin, double tMax, double pMin, double pMax)
        {
            await using var app = await AppSession.StartAsync();
            Open(app, imei, null);
            app.Do("run ShowSetPointTemperatureBCommand");
            var picker = app.Screen<SetPointViewModel>();
            // Comparing tuples checks both ends at once, so a failure shows the first and last
            // values together.
            Assert.Equal((tMin, tMax), (picker.ListOfValues.First(), picker.ListOfValues.Last()));
            // Cancel leaves without sending anything and returns to the reactor screen before the
            // second picker opens.
            app.Do("run CancelCommand");
            app.Screen<ReactorViewModel>();
            app.Do("run ShowSetPointTemperaturePressureCommand");
            picker = app.Screen<SetPointViewModel>();
            Assert.Equal((pMin, pMax), (picker.ListOfValues.First(), picker.ListOfValues.Last()));
        }

        /// <summary>
        /// Signs in, adds the unit by IMEI and key if given (for control), opens it.
        /// </summary>
        private static ReactorViewModel Open(AppSession app, string imei, string key)
        {
            var dashboard = app.SignIn();
            // A key is given only when a test changes the unit, which needs the unit added first;
            // no dialog answers are queued for this add.
            if (key != null)
            {
                app.AddByImei(imei, key);
                app.Screen<DashboardViewModel>();
            }

            // IsLoading must also be false, or the row index computed next could come from a list
            // that is still filling.
            app.Until(() => dashboard.ReactorsSource.Any(r => r.Imei == imei) && !dashboard.IsLoading, "the unit on the dashboard");
            app.Do("run ReactorsSource[" + dashboard.ReactorsSource.ToList().FindIndex(r => r.Imei == imei) + "].ClickCommand");
            var reactor = app.Screen<ReactorViewModel>();

            // Loaded and polled once more: the next poll (3 s away) cannot undo a change.
            app.Until(() => !reactor.IsLoading && reactor.Reactor?.DeviceDataModel != null, "its data");
            // LastConnectedTime is taken from the first load; waiting for it to grow proves that a
            // poll has arrived since.
            var loaded = reactor.Reactor.LastConnectedTime;
            app.Until(() => reactor.Reactor.LastConnectedTime > loaded, "a poll");
            return reactor;
        }

        private static void Menu(AppSession app, ReactorViewModel reactor, ReactorMenuType type)
        {
            // The toolbar entry is found by type, and its DoActionCommand is run through its
            // index.
            app.Do("run MenuToolbarSource[" + reactor.MenuToolbarSource.FindIndex(m => m.MenuType == type) + "].DoActionCommand");
        }

        private static string Value(AppSession app, string imei, string item)
        {
            // Reads happen under the same Sync lock the dashboard test writes under, and the value
            // is returned as text.
            lock (app.Cloud.State.Sync)
            {
                return app.Cloud.State.FindReactor(imei).Data[item]["value"].ToString();
            }
        }
    }
}

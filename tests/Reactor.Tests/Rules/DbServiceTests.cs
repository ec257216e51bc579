/*
 * Tests DbService persistence by simulating app restarts. Start copies the previous data folder to
 * a new temporary path, points HOME there and builds a new DbService. Each Restart therefore reads
 * the saved files, not stores the process already has open. xUnit creates a new instance for each
 * test, so the constructor gives each test an empty folder, and Dispose deletes every folder made.
 * Count opens the realm directly to check that repeated saves update one row per key. Seeded and
 * NewReactor build a reactor from the seed.json cloud data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.DB;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Models.User;
using Reactor.Common.Services.Db;
using ReactorCloud;
using Realms;
using Realms.Exceptions;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The local database keeps what the app saved across a restart, once per key.
    /// </summary>
    public class DbServiceTests : IDisposable
    {
        private const string Imei = "356938035643817";
        private readonly List<string> _folders = new List<string>();
        private DbService _db;

        public DbServiceTests()
        {
            // With a null source, Directory.Exists is false and nothing is copied, so the first
            // start is empty.
            _db = Start(null);
        }

        [Fact]
        public void Settings_and_sign_in_saved_twice_are_read_back_once_after_a_restart()
        {
            var issued = new DateTime(2025, 1, 15, 9, 0, 0);
            // Settings and sign-in are each saved twice, and the second save is the one expected
            // back.
            _db.AddOrUpdateSettings(new AppSettings { CurrentSortType = SortType.ReactorName });
            _db.UserSettings.SaveAuthorizationInfo(new AuthorizationInfo("old@reactor.example", "a0", "r0", "i0", false, "s0", issued, issued));
            _db.AddOrUpdateSettings(new AppSettings { TermsOfUseShown = true, CurrentReactorIMEI = Imei, CurrentSortType = SortType.ActualSprayTime, AllowReceivePushNotifications = false });
            _db.UserSettings.SaveAuthorizationInfo(new AuthorizationInfo("demo@reactor.example", "a1", "r1", "i1", true, "s1", issued.AddHours(1), issued));

            Restart();
            var s = _db.Settings;
            Assert.Equal((true, Imei, SortType.ActualSprayTime, false), (s.TermsOfUseShown, s.CurrentReactorIMEI, s.CurrentSortType, s.AllowReceivePushNotifications));
            var signIn = _db.UserSettings.GetAuthorizationInfo();
            Assert.Equal(("demo@reactor.example", "r1", true, issued.AddHours(1)), (signIn.Email, signIn.RefreshToken, signIn.KeepSignIn, signIn.Expires));
            // Two saves of each still leave one row per table.
            Assert.Equal((1, 1), (Count<DBSettings>(), Count<DbAuthorizationInfo>()));
        }

        [Fact]
        public void A_reactor_with_hose_tanks_and_alerts_is_added_updated_and_removed()
        {
            var machine = Seeded();
            var reactor = NewReactor(machine, "4H8T2W6N9B3D");
            string token = reactor.DeviceToken;
            _db.UpdateReactorModel(reactor);
            // Alerts are stored under the reactor's device token.
            _db.UpdateAlerts(machine.Events.Select(e => e.ToDBAlert(token)), token);

            Restart();
            var stored = _db.GetReactorByImei(Imei).DeviceDataModel;
            Assert.Equal((58.0, 64.0, 139.5), (stored.Hose.Temperature.Value, stored.TankA.Level.Value, stored.TankB.MaterialAmount.Value));
            Assert.Equal(new[] { "P6FB", "T6DA" }, _db.GetAllAlerts(token).Select(a => a.ErrorCode).OrderBy(c => c));

            // Marks every alert read before updating one of them.
            _db.SetReadEvents(_db.GetAllAlerts(token), token);
            reactor.DeviceDataModel.SystemName = "Line 2 renamed";
            reactor.DeviceDataModel.Hose.Temperature.Value = 61;
            reactor.DeviceDataModel.TankA.Level = new CounterItem(50);
            _db.UpdateReactorModel(reactor);
            var again = machine.Events.First(e => e.Code == "T6DA");
            again.Date = again.Date.AddHours(1);
            // T6DA is sent again with a later date. It becomes unread again and is the only alert
            // left, so an update replaces the token's stored set.
            _db.UpdateAlerts(new[] { again.ToDBAlert(token) }, token);

            Restart();
            stored = _db.GetReactorByImei(Imei).DeviceDataModel;
            Assert.Equal(("Line 2 renamed", 61.0, 50.0), (stored.SystemName, stored.Hose.Temperature.Value, stored.TankA.Level.Value));
            // After the update there is still one device data row, two tank rows (A and B) and one
            // hose row: the update rewrote the rows and did not add new ones.
            Assert.Equal((1, 1, 2, 1), (_db.ReactorsCount, Count<DBDeviceData>(), Count<DBTank>(), Count<DBHose>()));
            Assert.Equal("T6DA", Assert.Single(_db.GetNotReadEvents(token)).ErrorCode);
            Assert.Single(_db.GetAllAlerts(token));

            _db.RemoveReactorModel(reactor);
            // An empty list clears the token's alerts.
            _db.UpdateAlerts(new DBReactorEvent[0], token);
            Restart();
            Assert.False(_db.ReactorExists(Imei));
            Assert.Empty(_db.GetAllAlerts(token));
        }

        [Fact]
        public void Adding_a_known_reactor_again_is_refused_and_keeps_the_first()
        {
            _db.UpdateReactorModel(NewReactor(Seeded(), "4H8T2W6N9B3D"));

            // AddReactorModel refuses an IMEI that is already stored, while UpdateReactorModel
            // above overwrites one.
            Assert.Throws<RealmDuplicatePrimaryKeyValueException>(() => _db.AddReactorModel(NewReactor(Seeded(), "OTHERKEY0000")));

            Restart();
            // The rejected add left the first device key in place.
            Assert.Equal((1, "4H8T2W6N9B3D"), (_db.ReactorsCount, _db.GetReactorByImei(Imei).DeviceKey));
        }

        public void Dispose()
        {
            // Deletes each folder with its contents.
            _folders.ForEach(folder => Directory.Delete(folder, true));
        }

        private static MachineData Seeded()
        {
            // seed.json is read from the test output folder.
            var cloud = CloudState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            // The reactor's Data is JSON in the shape of MachineData.
            return JsonConvert.DeserializeObject<MachineData>(cloud.FindReactor(Imei).Data.ToString());
        }

        private static ReactorModel NewReactor(MachineData machine, string key)
        {
            return new ReactorModel { IMEI = Imei, DeviceKey = key, LastConnectedTime = DateTime.UtcNow, LoginTime = DateTime.UtcNow, DeviceDataModel = machine.ToDeviceDataModel() };
        }

        /// <summary>
        /// A new start: the data folder copied to a fresh path (the process keeps opened stores in
        /// memory, so only a new path reads the file), HOME pointed at it, a new DbService.
        /// </summary>
        private DbService Start(string from)
        {
            string folder = Path.Combine(Path.GetTempPath(), "reactor-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A missing source folder gives an empty list of files, so a new empty store is made.
            foreach (var file in Directory.Exists(from) ? Directory.GetFiles(from, "*", SearchOption.AllDirectories) : new string[0])
            {
                // The relative path inside the source is kept, so nested files land in the same
                // place under the new folder.
                string target = Path.Combine(folder, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            _folders.Add(folder);
            // HOME is set process-wide, so the DbService built next uses this folder.
            Environment.SetEnvironmentVariable("HOME", folder);
            return new DbService();
        }

        private void Restart()
        {
            // The last folder in the list is the current start's, so each restart copies the
            // latest state.
            _db = Start(_folders.Last());
        }

        private static int Count<T>() where T : RealmObject
        {
            // Opens the realm with the same configuration name and counts every T it holds.
            using (var realm = Realm.GetInstance(new RealmConfiguration("galbenix_reactor")))
            {
                return realm.All<T>().Count();
            }
        }
    }
}

/*
 * Keeps reactors, settings, yield calculations, alerts, country codes, user info and file reports
 * in one encrypted Realm database, converting stored objects to and from app models. The
 * constructor first moves an encryption key out of the old account store if one is there. It then
 * blocks while getting the storage key and builds the Realm configuration, whose migration
 * callback runs the updaters found by reflection for each schema version passed. Only after that
 * are the three nested services made; they reach the same configuration through ConfiguredRealm.
 * Most methods open their own Realm instance, convert results while it is open, and write either
 * into an already open transaction or inside a new Write.
 */
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.Models.Alerts;
using Reactor.Common.Models.DB;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.User;
using Reactor.Common.Services.DbUpdater;
using Realms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Auth;

namespace Reactor.Common.Services.Db
{
    public class DbService : IDbService
    {
        /// <summary>
        /// Set once by InitializeEssentials during construction; every Realm instance opened by
        /// this class and its nested services uses it.
        /// </summary>
        private RealmConfiguration _config;

        /// <summary>
        /// Used both as the property name on the old account and as the key for the secure storage
        /// entry, so the migrated value and the later lookup refer to the same entry.
        /// </summary>
        private const string EncryptionKey = "EncryptionKey";

        public const string AppName = "GalbenixReactor";

        /// <summary>
        /// Raising this value makes Realm call MigrationCallback for databases stored under a lower
        /// version; an updater whose Version equals the new value has to exist for any data change
        /// to happen.
        /// </summary>
        private const ulong SCHEMA_VERSION = 14;

        /// <summary>
        /// Each read calls Realm.GetInstance, so callers get an instance they must dispose, which
        /// every method here does with using.
        /// </summary>
        protected Realm ConfiguredRealm => Realm.GetInstance(_config);

        public UserSettingsDbService UserSettings { get; }
        public CountryCodesDbService CountryCodes { get; }
        public ReportDbService Reports { get; }

        /// <summary>
        /// The order matters: the key is moved before InitializeEssentials asks for the storage
        /// key, and the nested services are created last because they read ConfiguredRealm, which
        /// needs _config.
        /// </summary>
        public DbService()
        {
            MigrateToEssentialsIfNeeded();
            // The async setup is waited on synchronously, so the constructor does not return until
            // the configuration exists.
            InitializeEssentials().GetAwaiter().GetResult();
            UserSettings = new UserSettingsDbService(this);
            CountryCodes = new CountryCodesDbService(this);
            Reports = new ReportDbService(this);
        }

        /// <summary>
        /// Looks for an account saved under AppName and, if one exists, copies its encryption key
        /// property into secure storage and then deletes the account. Once the account is gone,
        /// later runs find nothing and do no work.
        /// </summary>
        private void MigrateToEssentialsIfNeeded()
        {
            // Starts true so that failures outside the save, such as when looking up or deleting
            // the account, are swallowed by the filtered catch.
            var keyMoved = true;
            try
            {
                var account = AccountStore.Create().FindAccountsForService(AppName).FirstOrDefault();

                if (account != null)
                {
                    // The key is saved before the account is deleted. If the save throws, the
                    // error reaches the caller before the delete, so the old account is kept and
                    // no new key replaces it.
                    keyMoved = false;
                    SecureEssentialsStorageService.Save(EncryptionKey,
                        account.Properties[EncryptionKey]).GetAwaiter().GetResult();
                    keyMoved = true;

                    AccountStore.Create().Delete(account, AppName);
                }
            }
            catch when (keyMoved)
            {
                // It's single execution migration
            }
        }

        /// <summary>
        /// The key returned here feeds the Realm encryption key through its RealmCode, so opening
        /// the database depends on this call having completed.
        /// </summary>
        private async System.Threading.Tasks.Task InitializeEssentials()
        {
            var storageKey = await SecureEssentialsStorageService.CreateOrGetStorageKey(EncryptionKey);

            _config = new RealmConfiguration("galbenix_reactor")
            {
                SchemaVersion = SCHEMA_VERSION,
                EncryptionKey = storageKey.RealmCode,
                MigrationCallback = (migration, version) =>
                {
                    // version is the schema version the file was stored with; a file already at
                    // SCHEMA_VERSION needs no updaters.
                    if (version < SCHEMA_VERSION)
                    {
                        // Scans every loaded assembly for concrete IUpdater types and creates each
                        // with its parameterless constructor; abstract types are skipped, which
                        // also keeps IUpdater itself out.
                        var updaters = AppDomain.CurrentDomain.GetAssemblies()
                                  .SelectMany(x => x.GetTypes())
                                  .Where(x => typeof(IUpdater).IsAssignableFrom(x) && !x.IsInterface && !x.IsAbstract)
                                  .Select(Activator.CreateInstance)
                                  .OfType<IUpdater>()
                                  .ToList();
                        // Runs updaters in ascending version order, one step at a time. For
                        // example, a file at version 10 runs the updaters for 11, 12, 13 and 14; a
                        // version with no updater is skipped, and if two share a version only the
                        // first found runs.
                        for (ulong i = version + 1; i <= SCHEMA_VERSION; i++)
                        {
                            updaters.FirstOrDefault(x => x.Version == i)?.Update(migration);
                        }
                    }
                }
            };
        }

        #region IDbService

        public List<ReactorModel> GetAllReactorModels()
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // Results are materialized and converted while the instance is still open, since
                // the using block disposes it right after.
                var dbReactors = realmConnection.All<DBReactor>().ToList();
                return dbReactors.ToReactorModels();
            }
        }

        public ReactorModel GetCurrentReactorModel()
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // The IMEI comes from the Settings property, which opens and disposes its own
                // instance before this query runs; with no match the method returns null.
                return realmConnection.All<DBReactor>().FirstOrDefault(x => x.IMEI == Settings.CurrentReactorIMEI)?.ToReactorModel();
            }
        }

        public ReactorModel GetReactorByImei(string imei)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // Find uses the primary key, so the IMEI is the key of DBReactor; an unknown IMEI
                // gives null.
                return realmConnection.Find<DBReactor>(imei)?.ToReactorModel();
            }
        }

        public bool ReactorExists(string imei)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                return realmConnection.Find<DBReactor>(imei) != null;
            }
        }

        public void AddReactorModel(ReactorModel reactorModel)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // A write transaction already open on this thread is joined directly, because
                // Write would try to begin a second one; otherwise a new Write wraps the add.
                if (realmConnection.IsInTransaction)
                {
                    // With update set to false, Realm rejects a reactor whose IMEI is already
                    // stored, so this method only inserts.
                    realmConnection.Add(reactorModel.ToDBReactor(), false);
                }
                else
                {
                    realmConnection.Write(() =>
                    {
                        return realmConnection.Add(reactorModel.ToDBReactor(), false);
                    });
                }
            }
        }

        public void UpdateReactorModel(ReactorModel reactorModel)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // Sets the device data key to the reactor's IMEI on the caller's model before
                // conversion, so the upsert below matches the same nested record each time.
                reactorModel.DeviceDataModel.Id = reactorModel.IMEI;
                if (realmConnection.IsInTransaction)
                {
                    // Update set to true makes this an upsert: an existing reactor with the same
                    // key is overwritten and a new one is inserted.
                    realmConnection.Add(reactorModel.ToDBReactor(), true);
                }
                else
                {
                    realmConnection.Write(() =>
                    {
                        return realmConnection.Add(reactorModel.ToDBReactor(), true);
                    });
                }
            }
        }

        public void RemoveReactorModel(ReactorModel reactorModel)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // The object is looked up outside the transaction and then removed inside it on
                // the same instance.
                var reactorDB = realmConnection.Find<DBReactor>(reactorModel.IMEI);
                if (realmConnection.IsInTransaction)
                {
                    realmConnection.Remove(reactorDB);
                }
                else
                {
                    realmConnection.Write(() =>
                    {
                        realmConnection.Remove(reactorDB);
                    });
                }
            }
        }

        public ReactorLocalInfoModel GetReactorLocalInfo(string imei)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                var dbModel =  realmConnection.All<DBLocalReactorInfo>().FirstOrDefault(x => x.IMEI == imei);
                // Callers always get a model; when nothing is stored they get an empty one
                // carrying the requested IMEI, so saving it later creates the record.
                return dbModel != null ? dbModel.ToLocalReactorInfoModel() : new ReactorLocalInfoModel() { IMEI = imei };
            }
        }

        public void UpdateReactorLocalInfo(ReactorLocalInfoModel model)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                realmConnection.Write(() =>
                {
                    var dbModel = model.ToDbLocalReactorInfo();
                    // Upsert by the converted model's key, so repeated saves replace the stored
                    // local info.
                    realmConnection.Add(dbModel, true);
                });
            }
        }

        public void AddOrUpdateSettings(AppSettings settings)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                AddOrUpdateSettings(settings, realmConnection);
            }
        }

        /// <summary>
        /// Static and taking the Realm as a parameter so Updater11 can call it with the migration's
        /// realm, which is already inside a transaction and takes the direct Add branch.
        /// </summary>
        private static void AddOrUpdateSettings(AppSettings settings, Realm realmConnection)
        {
            if (realmConnection.IsInTransaction)
            {
                realmConnection.Add(settings.ToDBSettings(), true);
            }
            else
            {
                realmConnection.Write(() =>
                {
                    return realmConnection.Add(settings.ToDBSettings(), true);
                });
            }
        }

        public AppSettings Settings
        {
            get
            {
                using (var realmConnection = ConfiguredRealm)
                {
                    return GetSettings(realmConnection);
                }
            }
        }

        private static AppSettings GetSettings(Realm realmConnection)
        {
            // Settings are treated as a single row; only the first stored one is read, and an
            // empty database yields default AppSettings.
            var dbSettings = realmConnection.All<DBSettings>().FirstOrDefault();
            return dbSettings != null ? dbSettings.ToAppSettings() : new AppSettings();
        }

        public bool IsAnyReactorInBase()
        {
            using (var realmConnection = ConfiguredRealm)
            {
                return realmConnection.All<DBReactor>().Any();
            }
        }

        public int ReactorsCount
        {
            get
            {
                using (var realmConnection = ConfiguredRealm)
                {
                    return realmConnection.All<DBReactor>().Count();
                }
            }
        }

        /// <summary>
        /// Ids grow from the highest stored Id plus one, starting at 1 for an empty table. Entries
        /// are capped per IMEI: when more than 100 exist for that IMEI, the one with the lowest Id
        /// is removed before the add. For example, at 101 entries one is removed and one added, so
        /// the count stays at 101.
        /// </summary>
        public void SaveYieldCalculation(YieldCalculationModel model)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // The next Id and the per-IMEI count are both read before the write transaction
                // starts.
                var lastEnrty = realmConnection.All<DBYieldCalculation>().OrderByDescending(x => x.Id).FirstOrDefault();
                var nextIndex = lastEnrty != null ? lastEnrty.Id + 1 : 1;

                var countEntries = realmConnection.All<DBYieldCalculation>().Count(x => x.IMEI == model.IMEI);

                realmConnection.Write(() =>
                {
                    if (countEntries > 100)
                    {
                        var first = realmConnection.All<DBYieldCalculation>()
                                                    .OrderBy(x => x.Id)
                                                    .First(x => x.IMEI == model.IMEI);
                        realmConnection.Remove(first);
                    }
                    var dbCalculation = model.ToDbYieldCalculation();
                    dbCalculation.Id = nextIndex;
                    realmConnection.Add(dbCalculation, false);
                });
            }
        }

        public List<YieldCalculationModel> GetYieldCalculations(string imei)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // The first ToList runs the Realm query; the mapping then runs in memory on the
                // fetched objects.
                return realmConnection.All<DBYieldCalculation>()
                                      .Where(x => x.IMEI == imei)
                                      .ToList()
                                      .Select(x => x.ToYieldCalculationModel())
                                      .ToList();
            }
        }

        public bool AnyYieldCalculations(string imei)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                return realmConnection.All<DBYieldCalculation>().Any(x => x.IMEI == imei);
            }
        }

        #region Alerts

        /// <summary>
        /// Brings stored alerts for one device token in line with the incoming set by Code, all in
        /// one transaction. For example, stored codes A and B with incoming B and C remove A, add C
        /// and update B. An existing alert has its IsRead reset only when its Date changed, while
        /// its Description is always overwritten.
        /// </summary>
        public void UpdateAlerts(IEnumerable<DBReactorEvent> alerts, string deviceToken)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                realmConnection.Write(() =>
                {
                    // Stored events are limited to this device token, so alerts of other tokens
                    // are neither removed nor compared.
                    var eventsInDb = realmConnection.All<DBReactorEvent>().Where(x => x.DeviceToken == deviceToken).ToList();

                    var toAdd = alerts.Where(x => eventsInDb.All(e => x.Code != e.Code)).ToList();

                    var toRemove = eventsInDb.Where(x => alerts.All(e => x.Code != e.Code));

                    var existings = eventsInDb.Where(x => alerts.Any(e => x.Code == e.Code)).ToList();
                    foreach (var obsolete in toRemove)
                    {
                        realmConnection.Remove(obsolete);
                    }

                    foreach (var alert in toAdd)
                    {
                        // Added with update set to true, so an incoming alert whose key already
                        // exists under another token overwrites that stored object instead of
                        // failing.
                        realmConnection.Add(alert, true);
                    }

                    foreach (var existing in existings)
                    {
                        var alert = alerts.First(x => x.Code == existing.Code);
                        if (existing.Date != alert.Date)
                        {
                            existing.IsRead = false;
                            existing.Date = alert.Date;
                        }
                        existing.Description = alert.Description;
                    }
                });
            }
        }

        /// <summary>
        /// Static, so the lock in SetReadEvents is shared by every DbService instance in the
        /// process.
        /// </summary>
        private static object _syncObj = new object();

        public IEnumerable<AlertModel> GetAllAlerts(string deviceToken)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // Types at or above Default are left out of the full list; GetNotReadEvents
                // applies no such filter.
                const int excludeType = (int)AlertType.Default;
                return realmConnection.All<DBReactorEvent>().Where(x => x.DeviceToken == deviceToken && x.AlertType < excludeType).ToList().Select(x => x.ToAlertModel()).ToList();
            }
        }

        public IEnumerable<AlertModel> GetNotReadEvents(string deviceToken, int count = 5)
        {
            using (var realmConnection = ConfiguredRealm)
            {
                // Takes the first count unread events in the order Realm returns them, after the
                // query has been materialized; the default is 5.
                return realmConnection.All<DBReactorEvent>().Where(x => x.DeviceToken == deviceToken && !x.IsRead).ToList().Take(count).Select(x => x.ToAlertModel()).ToList();
            }
        }

        /// <summary>
        /// Each event runs in its own Write, so events before a failing one stay saved. Events of
        /// type Default or higher are deleted once read, while lower types are kept and marked
        /// read.
        /// </summary>
        public void SetReadEvents(IEnumerable<AlertModel> events, string deviceToken)
        {
            lock (_syncObj)
            {
                using (var realmConnection = ConfiguredRealm)
                {
                    foreach (var alert in events)
                    {
                        // The stored key is the device token followed by the error code; events
                        // whose key is not found are skipped.
                        var eventKey = deviceToken + alert.ErrorCode;
                        var changingEvent = realmConnection.Find<DBReactorEvent>(eventKey);
                        if (changingEvent != null)
                        {
                            realmConnection.Write(() =>
                            {
                                if (changingEvent.AlertType >= (int)AlertType.Default)
                                {
                                    realmConnection.Remove(changingEvent);
                                }
                                else
                                {
                                    changingEvent.IsRead = true;
                                }
                            });
                        }
                    }
                }
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Uses the parent's configuration, so country codes share the same encrypted database and
        /// schema.
        /// </summary>
        public class CountryCodesDbService
        {
            private readonly DbService _dbService;

            public CountryCodesDbService(DbService dbService)
            {
                _dbService = dbService;
            }

            public void SaveCountryCodes(string culture, List<CountryCodeModel> countryCodeModels)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    if (realmConnection.IsInTransaction)
                    {
                        foreach (var countryCodeModel in countryCodeModels)
                        {
                            // Insert only: a code whose key is already stored makes Realm reject
                            // the add, so saving the same culture twice needs the old rows gone
                            // first.
                            realmConnection.Add(countryCodeModel.ToDbModel(culture), false);
                        }
                    }
                    else
                    {
                        realmConnection.Write(() =>
                        {
                            foreach (var countryCodeModel in countryCodeModels)
                            {
                                realmConnection.Add(countryCodeModel.ToDbModel(culture), false);
                            }
                        });
                    }
                }
            }

            public List<CountryCodeModel> GetCountryCodes(string culture)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    // Filters by culture; when nothing is stored for that culture an empty list is
                    // returned, never null.
                    var dbCountryCodes = realmConnection.All<DBCountryCodeModel>().Where(c => c.Culture == culture).ToList();
                    if (dbCountryCodes.Any())
                    {
                        return dbCountryCodes.Select(c => c.ToModel()).ToList();
                    }
                }

                return new List<CountryCodeModel>();
            }
        }

        /// <summary>
        /// Found and run by the migration callback when a file below version 11 is opened. It
        /// clears TermsOfUseShown in the stored settings, creating default settings if none exist.
        /// As a nested class it can call the private static settings helpers with the migration's
        /// new realm.
        /// </summary>
        public class Updater11 : IUpdater
        {
            public override void Update(Migration migration)
            {
                var settings = GetSettings(migration.NewRealm);
                settings.TermsOfUseShown = false;
                AddOrUpdateSettings(settings, migration.NewRealm);
            }

            public override ulong Version => 11;
        }

        public class UserSettingsDbService
        {
            private readonly DbService _dbService;

            public UserSettingsDbService(DbService dbService)
            {
                _dbService = dbService;
            }

            /// <summary>
            /// Only the first stored authorization record is read; null when none is stored.
            /// </summary>
            public AuthorizationInfo GetAuthorizationInfo()
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    var model = realmConnection.All<DbAuthorizationInfo>().FirstOrDefault();
                    return model?.ToModel();
                }
            }

            public void SaveAuthorizationInfo(AuthorizationInfo authorizationInfo)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    realmConnection.Write(() =>
                    {
                        // A null argument deletes every stored authorization record instead of
                        // saving, so null is the way to clear it.
                        if (authorizationInfo == null)
                        {
                            realmConnection.RemoveAll<DbAuthorizationInfo>();
                        }
                        else
                        {
                            var updatedObject = authorizationInfo.ToDbModel();
                            realmConnection.Add(updatedObject, true);
                        }
                    });
                }
            }

            /// <summary>
            /// Reads the first stored personal info record, or null when there is none.
            /// </summary>
            public PersonalInfo GetPersonalInfo()
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    var model = realmConnection.All<DbPersonalInfo>().FirstOrDefault();
                    return model?.ToModel();
                }
            }

            /// <summary>
            /// Same rule as authorization info: null clears all stored records, anything else is
            /// upserted by its key.
            /// </summary>
            public void SavePersonalInfo(PersonalInfo personalInfo)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    realmConnection.Write(() =>
                    {
                        if (personalInfo == null)
                        {
                            realmConnection.RemoveAll<DbPersonalInfo>();
                        }
                        else
                        {
                            var updatedObject = personalInfo.ToDbModel();
                            realmConnection.Add(updatedObject, true);
                        }
                    });
                }
            }
        }

        public class ReportDbService
        {
            private readonly DbService _dbService;

            public ReportDbService(DbService dbService)
            {
                _dbService = dbService;
            }

            public void SaveFileReport(FileReport fileReport)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    // Each configuration is converted with the new report as its parent and
                    // attached before the single add, so the report and its configurations are
                    // stored together.
                    var fileReportDB = fileReport.ToDbModel();
                    foreach (var configuration in fileReport.Configurations)
                    {
                        fileReportDB.Configurations.Add(configuration.ToDbModel(fileReportDB));
                    }

                    if (realmConnection.IsInTransaction)
                    {
                        realmConnection.Add(fileReportDB, true);
                    }
                    else
                    {
                        realmConnection.Write(() =>
                        {
                            realmConnection.Add(fileReportDB, true);
                        });
                    }
                }
            }

            /// <summary>
            /// Converts every stored report while the instance is open; an empty table gives an
            /// empty list.
            /// </summary>
            public List<FileReport> GetFileReports()
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    var models = realmConnection.All<DBFileReport>().ToList();
                    if (models.Any())
                    {
                        return models.Select(c => c.ToModel()).ToList();
                    }
                }

                return new List<FileReport>();
            }

            public void RemoveFileReport(FileReport fileReport)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    // Reports are keyed by file name, so this finds the stored copy of the given
                    // report.
                    var fileReportDb = realmConnection.Find<DBFileReport>(fileReport.FileName);

                    if (realmConnection.IsInTransaction)
                    {
                        realmConnection.Remove(fileReportDb);
                    }
                    else
                    {
                        realmConnection.Write(() =>
                        {
                            realmConnection.Remove(fileReportDb);
                        });
                    }
                }
            }

            public FileReport GetFileReportByFileName(string fileName)
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    var model = realmConnection.Find<DBFileReport>(fileName);
                    // The report is looked up by its file name, which is its key; a name not stored
                    // gives null.
                    return model?.ToModel();
                }
            }

            /// <summary>
            /// Deletes every stored report, joining an open transaction when there is one.
            /// </summary>
            public void RemoveAllFileReports()
            {
                using (var realmConnection = _dbService.ConfiguredRealm)
                {
                    if (realmConnection.IsInTransaction)
                    {
                        realmConnection.RemoveAll<DBFileReport>();
                    }
                    else
                    {
                        realmConnection.Write(() =>
                        {
                            realmConnection.RemoveAll<DBFileReport>();
                        });
                    }
                }
            }
        }
    }
}

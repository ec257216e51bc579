/*
 * Converts device, settings, account, alert and report data between the app's models, live machine
 * readings and the records kept in the local database, in both directions. Device data takes two
 * routes: MachineData to and from DeviceDataModel, and DeviceDataModel to and from DBDeviceData.
 * On the database route the model is split into hose, tank and single-value item records, each
 * tagged with the device Id, a fixed type string and, for hose and tank items, a localized channel
 * name. The remaining pairs copy fields one to one. Enums cross the boundary as ints or by member
 * name, and dates move between DateTime and DateTimeOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models;
using Reactor.Common.Models.Alerts;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.DB;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.User;
using SystemType = Reactor.Common.Enums.SystemType;

namespace Reactor.Common.Extensions
{
    /// <summary>
    /// Holds only static conversion methods and keeps no state between calls. Most methods
    /// dereference their input and nested parts without checks, so a null receiver or a null
    /// required part throws NullReferenceException; only members reached through ?. or ?? tolerate
    /// absence.
    /// </summary>
    public static class DBExtension
    {
        /// <summary>
        /// A field-by-field copy; enums are stored as int and cast back, so the numbering of
        /// SortType and NotificationType must stay stable.
        /// </summary>
        public static Infrastructure.AppSettings ToAppSettings(this DBSettings dbSettings)
        {
            // LastNotificationCheckIsOn goes through DateTimeOffset.DateTime, which keeps the
            // recorded clock time, drops the offset and yields Kind Unspecified. A null stays
            // null. ToDBSettings is the exact inverse field list, so a setting added to one method
            // must be added to the other or it will not survive a save and reload.
            return new Infrastructure.AppSettings
            {
                CurrentReactorIMEI = dbSettings.CurrentReactorIMEI,
                TutorialShown = dbSettings.IsTutorialShown,
                ClientID = dbSettings.ClientId,
                ContactInfoShown = dbSettings.ContactInfoShown,
                CurrentCulture = dbSettings.CurrentCulture,
                TermsOfUseShown = dbSettings.TermsOfUseShown,
                SkippedSignIn = dbSettings.SkippedSignIn,
                RegionAndLanguageTracked = dbSettings.RegionAndLanguageTracked,
                LastNotificationCheckIsOn = dbSettings.LastNotificationCheckIsOn?.DateTime,
                CurrentSortType = (SortType)dbSettings.SortType,
                NotificationType = (NotificationType)dbSettings.NotificationType,
                EndpointId = dbSettings.EndPointId,
                RegistrationId = dbSettings.RegistrationId,
                AllowReceivePushNotifications = dbSettings.AllowReceivePushNotifications,
                AppAccessToken = dbSettings.AppAccessToken,
                ReportAttentionShowed = dbSettings.ReportAttentionShowed
            };
        }

        /// <summary>
        /// MaterialUsage is resettable cycles times the summed A and B pump volumes, labelled with
        /// A's units; e.g. 10 cycles with 0.5 and 0.5 per stroke gives 10. IsHydraulic tests an
        /// uppercased SystemType for a leading "H". A missing product page falls back to the
        /// localized E30 string. Each tank's capacity is a fixed 100 in the machine's volume unit.
        /// The minimum pressure and temperature are zero in the units of the matching maximum, or
        /// of an Empty item when that maximum is absent.
        /// </summary>
        public static DeviceDataModel ToDeviceDataModel(this MachineData machineData)
        {
            // Maps a live machine reading to the app model. Fields read with a bare .Value are
            // required and throw when absent; fields with ?. or ?? fall back to false, zero or
            // Empty items.
            DeviceDataModel deviceDataModel = new DeviceDataModel
            {
                CycleCount = machineData.CyclesPumpResettable.Value,
                RatioVolumeAveraged = machineData.RatioVolumeAveraged,
                EnableFlowMeters = machineData.EnableFlowmeters?.Value ?? false,
                CyclesPumpLifetime = machineData.CyclesPumpLifetime.Value,
                PumpControlMode = machineData.ControlModePump,
                PumpControlState = machineData.StatePump.Value,
                ActiveEvent = machineData.ActiveEvent?.Value ?? false,
                SystemPowerState = machineData.StateSystemPower.Value,
                SystemType = machineData.SystemType.Value,
                SystemFamily = machineData.SystemFamily.Value,
                IsHydraulic = machineData.SystemType.Value.ToUpper().StartsWith("H"),
                SystemName = machineData.StringSystemName.Value,
                ReactorPartNumber = machineData.StringSystemPartNumber.Value,
                SystemSerialNumber = machineData.StringSystemSerialNumber.Value,
                HelpGalbenixProductPage = machineData.StringHelpGalbenixProductPage?.Value ?? SystemType.E30.ToLocalizedString(),
                MaterialUsage =
                    new VolumeItem(machineData.CyclesPumpResettable.Value * (machineData.VolumePumpA.Value + machineData.VolumePumpB.Value),
                                   machineData.VolumePumpA.Units),
                UnitsPressure = machineData.UnitsPressure.Value.ToPressureUnit(),
                UnitsVolume = machineData.UnitsVolume.Value.ToVolumeUnit(),
                UnitsTemperature = machineData.UnitsTemperature.Value.ToTemperatureUnit(),
                Hose = new Hose
                {
                    IsHeated = machineData.StateHeaterHose.Value,
                    Pressure = machineData.PressurePumpSetpoint ?? new EmptyPressureItem(),
                    SetpointTemperature = machineData.TemperatureHeaterHoseSetpoint ?? new EmptyTemperatureItem(),
                    Temperature = machineData.TemperatureHeaterHose ?? new EmptyTemperatureItem(),
                    CurrentHeaterHose = machineData.CurrentHeaterHose,
                    CurrentHoseSetpoint = machineData.CurrentHoseSetpoint,
                    ControlModeHeaterHose = machineData.ControlModeHeaterHose.Value,
                    TemperatureHeaterHoseA = machineData.TemperatureHeaterHoseA ?? new EmptyTemperatureItem(),
                    TemperatureHeaterHoseB = machineData.TemperatureHeaterHoseB ?? new EmptyTemperatureItem()
                },
                MaxSystemPressure = machineData.PressurePumpMax ?? new EmptyPressureItem(),
                MaxHoseTemperature = machineData.TemperatureHeaterHoseMax ?? new EmptyTemperatureItem(),
                MaxHeaterABTemperature = machineData.TemperatureHeaterABMax ?? new EmptyTemperatureItem(),
                ReactorMinPressure = new PressureItem(0, (machineData.PressurePumpMax ?? new EmptyPressureItem()).Units),
                ReactorMinTemperature = new TemperatureItem(0, (machineData.TemperatureHeaterABMax ?? new EmptyTemperatureItem()).Units),
                EnableAutoPressureBalance = machineData.EnableAutoPressureBalance?.Value ?? false,

                TankA = new Tank
                {
                    Capacity = new VolumeItem(100, machineData.UnitsVolume.Value.ToVolumeUnit()),
                    IsHeated = machineData.StateHeaterA.Value,
                    Level = machineData.LevelTankA,
                    Pressure = machineData.PressurePumpA ?? new EmptyPressureItem(),
                    Temperature = machineData.TemperatureHeaterA.Create(),
                    SetpointTemperature = machineData.TemperatureHeaterASetpoint.Create(),
                    VolumePump = machineData.VolumePumpA,
                    MaterialAmount = machineData.MaterialAmountA ?? new VolumeItem(0)
                },
                TankB = new Tank
                {
                    Capacity = new VolumeItem(100, machineData.UnitsVolume.Value.ToVolumeUnit()),
                    IsHeated = machineData.StateHeaterB.Value,
                    Level = machineData.LevelTankB,
                    Pressure = machineData.PressurePumpB ?? new EmptyPressureItem(),
                    Temperature = machineData.TemperatureHeaterB.Create(),
                    SetpointTemperature = machineData.TemperatureHeaterBSetpoint.Create(),
                    VolumePump = machineData.VolumePumpB,
                    MaterialAmount = machineData.MaterialAmountB ?? new VolumeItem(0)
                },
                Alerts = machineData.Events?.Select(x => x.ToAlertModel())
                                    .ToList() ?? new List<AlertModel>(),
                TemperaturePumpInletA = machineData.TemperaturePumpInletA ?? new EmptyTemperatureItem(),
                TemperaturePumpInletB = machineData.TemperaturePumpInletB ?? new EmptyTemperatureItem(),
                PressurePumpInletA = machineData.PressurePumpInletA ?? new EmptyPressureItem(),
                PressurePumpInletB = machineData.PressurePumpInletB ?? new EmptyPressureItem()
            };
            // The hose has its own IsHydraulic flag, which the initializer cannot set from the
            // model's property, so it is copied here after construction.
            deviceDataModel.Hose.IsHydraulic = deviceDataModel.IsHydraulic;
            // The adjustment is read only when auto pressure balance is enabled; otherwise each
            // tank gets an EmptyTemperatureItem, so the negation below still has an object to act
            // on.
            deviceDataModel.TankA.TemperatureAdjustmentAutoPressureBalance = deviceDataModel.EnableAutoPressureBalance
                                                                                 ? machineData.TemperatureAdjustmentAutoPressureBalance.Create()
                                                                                 : new EmptyTemperatureItem();
            // Both tanks are filled from the same single machine field, because MachineData has
            // one auto pressure balance adjustment, not one per tank; only the sign applied below
            // tells the tanks apart.
            deviceDataModel.TankB.TemperatureAdjustmentAutoPressureBalance = deviceDataModel.EnableAutoPressureBalance
                                                                                 ? machineData.TemperatureAdjustmentAutoPressureBalance.Create()
                                                                                 : new EmptyTemperatureItem();
            // Negates only TankB's adjustment, after both tanks were filled with the same reading;
            // assumes TemperatureAdjustmentAutoPressureBalance.Create() returns a fresh object per
            // call, so A keeps the positive value and B the mirror (e.g. 3 becomes A = 3, B = -3).
            // Moving this above the TankB assignment, or sharing one instance, would flip A as
            // well.
            deviceDataModel.TankB.TemperatureAdjustmentAutoPressureBalance.Value *= -1;
            // The Alerts list was built eagerly with ToList, so the returned model holds its own
            // list rather than a deferred query over machineData.Events. A null Events gives an
            // empty list, never null.
            return deviceDataModel;
        }

        /// <summary>
        /// The reverse of the machine mapping. Hose and tank fields are written only when those
        /// parts are non-null, so a partial model leaves them unset on the result.
        /// </summary>
        public static MachineData ToMachineData(this DeviceDataModel deviceDataModel)
        {
            // Counters, flags and strings are rewrapped in new item objects, but the pressure and
            // temperature maxima and RatioVolumeAveraged are assigned by reference. The model and
            // the result then share those objects, so changing one through either object shows on
            // both.
            MachineData machineData = new MachineData
            {
                CyclesPumpResettable = new CounterItem(deviceDataModel.CycleCount),
                RatioVolumeAveraged = deviceDataModel.RatioVolumeAveraged,
                EnableFlowmeters = new BoolItem(deviceDataModel.EnableFlowMeters),
                CyclesPumpLifetime = new CounterItem(deviceDataModel.CyclesPumpLifetime),
                CommandCyclesPumpResettable = new BoolItem(deviceDataModel.CommandCyclesPumpResettable),
                CommandKeyInformationAccessReset = new BoolItem(deviceDataModel.CommandKeyInformationAccessReset),
                ControlModePump = deviceDataModel.PumpControlMode,
                StatePump = new BoolItem(deviceDataModel.PumpControlState),
                ActiveEvent = new BoolItem(deviceDataModel.ActiveEvent),
                StateSystemPower = new BoolItem(deviceDataModel.SystemPowerState),
                SystemType = new StringItem(deviceDataModel.SystemType),
                StringSystemName = new StringItem(deviceDataModel.SystemName),
                SystemFamily = new SystemFamilyItem(deviceDataModel.SystemFamily),
                StringSystemPartNumber = new StringItem(deviceDataModel.ReactorPartNumber),
                StringSystemSerialNumber = new StringItem(deviceDataModel.SystemSerialNumber),
                StringHelpGalbenixProductPage = new StringItem(deviceDataModel.HelpGalbenixProductPage),
                PressurePumpMax = deviceDataModel.MaxSystemPressure,
                TemperatureHeaterHoseMax = deviceDataModel.MaxHoseTemperature,
                TemperatureHeaterABMax = deviceDataModel.MaxHeaterABTemperature,
                UnitsPressure = new UnitsItem(deviceDataModel.UnitsPressure.ToUnit()),
                UnitsVolume = new UnitsItem(deviceDataModel.UnitsVolume.ToUnit()),
                UnitsTemperature = new UnitsItem(deviceDataModel.UnitsTemperature.ToUnit())
            };
            // Without a hose, the hose-related machine fields keep their defaults.
            if (deviceDataModel.Hose != null)
            {
                // The hose block copies only when a hose exists; every field here pairs with a
                // field the machine path reads into the hose, so the two methods must change
                // together.
                machineData.StateHeaterHose = new BoolItem(deviceDataModel.Hose.IsHeated);
                // Pressure, setpoint and temperature items are shared by reference with the hose,
                // not copied.
                machineData.PressurePumpSetpoint = deviceDataModel.Hose.Pressure;
                machineData.TemperatureHeaterHoseSetpoint = deviceDataModel.Hose.SetpointTemperature;
                machineData.TemperatureHeaterHose = deviceDataModel.Hose.Temperature;
                machineData.CurrentHeaterHose = deviceDataModel.Hose.CurrentHeaterHose;
                machineData.CurrentHoseSetpoint = deviceDataModel.Hose.CurrentHoseSetpoint;
                // The plain control mode value read from machineData.ControlModeHeaterHose.Value
                // is wrapped back into a HeaterHoseControlMode item.
                machineData.ControlModeHeaterHose = new HeaterHoseControlMode(deviceDataModel.Hose.ControlModeHeaterHose);
                machineData.TemperatureHeaterHoseA = deviceDataModel.Hose.TemperatureHeaterHoseA;
                machineData.TemperatureHeaterHoseB = deviceDataModel.Hose.TemperatureHeaterHoseB;
            }

            // When TankA is null, none of the A-side machine fields are set, and the adjustment is
            // left for the TankB block to provide.
            if (deviceDataModel.TankA != null)
            {
                machineData.StateHeaterA = new BoolItem(deviceDataModel.TankA.IsHeated);
                // Tank Level is a counter, so it is rewrapped by value rather than shared.
                machineData.LevelTankA = new CounterItem(deviceDataModel.TankA.Level.Value);
                // Pressure, temperature, setpoint and material amount items are shared by
                // reference, as with the hose.
                machineData.PressurePumpA = deviceDataModel.TankA.Pressure;
                machineData.TemperatureHeaterA = deviceDataModel.TankA.Temperature;
                machineData.TemperatureHeaterASetpoint = deviceDataModel.TankA.SetpointTemperature;
                machineData.MaterialAmountA = deviceDataModel.TankA.MaterialAmount;
                // The machine's own reading; the TankB block below keeps it.
                machineData.TemperatureAdjustmentAutoPressureBalance = deviceDataModel.TankA.TemperatureAdjustmentAutoPressureBalance;
            }

            // TankB mirrors the TankA block, except that its adjustment is used only as a
            // fallback.
            if (deviceDataModel.TankB != null)
            {
                machineData.StateHeaterB = new BoolItem(deviceDataModel.TankB.IsHeated);
                // Level.Value is read without a check, so a tank whose Level is null throws here.
                machineData.LevelTankB = new CounterItem(deviceDataModel.TankB.Level.Value);
                machineData.PressurePumpB = deviceDataModel.TankB.Pressure;
                machineData.TemperatureHeaterB = deviceDataModel.TankB.Temperature;
                machineData.TemperatureHeaterBSetpoint = deviceDataModel.TankB.SetpointTemperature;
                machineData.MaterialAmountB = deviceDataModel.TankB.MaterialAmount;
                // TankB carries the reading with its sign flipped, so TankA's value is kept; only
                // without it is TankB's value flipped back.
                machineData.TemperatureAdjustmentAutoPressureBalance ??= new TemperatureItem(-deviceDataModel.TankB.TemperatureAdjustmentAutoPressureBalance.Value, deviceDataModel.TankB.TemperatureAdjustmentAutoPressureBalance.Units);
            }

            // CurrentCommand is copied only in this direction; the machine-to-model mapping never
            // reads it back.
            machineData.CurrentCommand = deviceDataModel.CurrentCommand;
            // The inlet readings are assigned by reference and may be null, since the model built
            // from the database leaves them null when they are not stored.
            machineData.TemperaturePumpInletA = deviceDataModel.TemperaturePumpInletA;
            machineData.TemperaturePumpInletB = deviceDataModel.TemperaturePumpInletB;
            machineData.PressurePumpInletA = deviceDataModel.PressurePumpInletA;
            machineData.PressurePumpInletB = deviceDataModel.PressurePumpInletB;
            // Written last, but it does not depend on the tank blocks; the adjustment above is
            // copied whether or not balancing is enabled.
            machineData.EnableAutoPressureBalance = new BoolItem(deviceDataModel.EnableAutoPressureBalance);
            return machineData;
        }

        /// <summary>
        /// Enum settings are stored as ints through a plain cast. LastNotificationCheckIsOn goes
        /// through ToDateTimeOffset only when present, so a null date stays null in the record.
        /// </summary>
        public static DBSettings ToDBSettings(this Infrastructure.AppSettings appSettings)
        {
            return new DBSettings
            {
                CurrentReactorIMEI = appSettings.CurrentReactorIMEI,
                IsTutorialShown = appSettings.TutorialShown,
                ClientId = appSettings.ClientID,
                ContactInfoShown = appSettings.ContactInfoShown,
                CurrentCulture = appSettings.CurrentCulture,
                TermsOfUseShown = appSettings.TermsOfUseShown,
                SkippedSignIn = appSettings.SkippedSignIn,
                RegionAndLanguageTracked = appSettings.RegionAndLanguageTracked,
                LastNotificationCheckIsOn = appSettings.LastNotificationCheckIsOn?.ToDateTimeOffset(),
                SortType = (int)appSettings.CurrentSortType,
                NotificationType = (int)appSettings.NotificationType,
                EndPointId = appSettings.EndpointId,
                RegistrationId = appSettings.RegistrationId,
                AllowReceivePushNotifications = appSettings.AllowReceivePushNotifications,
                AppAccessToken = appSettings.AppAccessToken,
                ReportAttentionShowed = appSettings.ReportAttentionShowed
            };
        }

        /// <summary>
        /// Each nested item is keyed by the device Id plus a fixed type tag; with channel-scoped
        /// items the channel is added as well. Two items under one device therefore need distinct
        /// tags.
        /// </summary>
        public static DBDeviceData ToDBDeviceData(this DeviceDataModel deviceDataModel)
        {
            // Id is passed as the imei argument to every nested converter, so all child records of
            // one device share it. RatioVolumeAveraged falls back to 0.0 when absent, and reading
            // it back yields a CounterItem holding 0, not null. PumpControlMode, MaterialUsage,
            // the maxima, Hose and both tanks are not guarded and throw when null; only the four
            // inlet readings use ?. and stay null.
            return new DBDeviceData
            {
                CycleCount = deviceDataModel.CycleCount,
                RatioVolumeAveraged = deviceDataModel.RatioVolumeAveraged?.Value ?? 0.0,
                EnableFlowMeters = deviceDataModel.EnableFlowMeters,
                CyclesPumpLifetime = deviceDataModel.CyclesPumpLifetime,
                CommandCyclesPumpResettable = deviceDataModel.CommandCyclesPumpResettable,
                PumpControlMode = deviceDataModel.PumpControlMode.Value,
                PumpControlState = deviceDataModel.PumpControlState,
                ActiveEvent = deviceDataModel.ActiveEvent,
                SystemPowerState = deviceDataModel.SystemPowerState,
                Id = deviceDataModel.Id,
                Model = deviceDataModel.SystemType,
                SystemName = deviceDataModel.SystemName,
                SystemFamily = deviceDataModel.SystemFamily,
                ReactorPartNumber = deviceDataModel.ReactorPartNumber,
                SystemSerialNumber = deviceDataModel.SystemSerialNumber,
                HelpGalbenixProductPage = deviceDataModel.HelpGalbenixProductPage,
                MaterialUsage = deviceDataModel.MaterialUsage.ToDBVolumeItem(deviceDataModel.Id, "MATERIALUSAGE"),
                UnitsPressure = deviceDataModel.UnitsPressure,
                UnitsVolume = deviceDataModel.UnitsVolume,
                UnitsCounter = deviceDataModel.UnitsCounter,
                UnitsTemperature = deviceDataModel.UnitsTemperature,
                Hose = deviceDataModel.Hose.ToDBHose(deviceDataModel.Id),
                MaxSystemPressure = deviceDataModel.MaxSystemPressure.ToDBPressureItem(deviceDataModel.Id, "MAXSYSTEMPRESSURE"),
                MaxHoseTemperature = deviceDataModel.MaxHoseTemperature.ToDBTemperatureItem(deviceDataModel.Id, "MAXHOSETEMPERATURE"),
                MaxHeaterABTemperature = deviceDataModel.MaxHeaterABTemperature.ToDBTemperatureItem(deviceDataModel.Id, "MAXHEATERABTEMPERATURE"),
                TankA = deviceDataModel.TankA.ToDBTank(deviceDataModel.Id, Channel.TankA),
                TankB = deviceDataModel.TankB.ToDBTank(deviceDataModel.Id, Channel.TankB),
                TemperaturePumpInletA = deviceDataModel.TemperaturePumpInletA?.ToDBTemperatureItem(deviceDataModel.Id, "TEMPERATUREPUMPINLETA"),
                TemperaturePumpInletB = deviceDataModel.TemperaturePumpInletB?.ToDBTemperatureItem(deviceDataModel.Id, "TEMPERATUREPUMPINLETB"),
                EnableAutoPressureBalance = deviceDataModel.EnableAutoPressureBalance,
                PressurePumpInletA = deviceDataModel.PressurePumpInletA?.ToDBPressureItem(deviceDataModel.Id, "PRESSUREPUMPINLETA"),
                PressurePumpInletB = deviceDataModel.PressurePumpInletB?.ToDBPressureItem(deviceDataModel.Id, "PRESSUREPUMPINLETB")
            };
        }

        /// <summary>
        /// The nested device data is converted along with the reactor. IMEI and the device data's
        /// Id are copied independently, and nothing here forces them to match. LastConnectedTime
        /// and LoginTime are assigned directly, so the stored offset comes from the source values.
        /// </summary>
        public static DBReactor ToDBReactor(this ReactorModel reactorModel)
        {
            return new DBReactor
            {
                IMEI = reactorModel.IMEI,
                DeviceKey = reactorModel.DeviceKey,
                LastConnectedTime = reactorModel.LastConnectedTime,
                LoginTime = reactorModel.LoginTime,
                DBDeviceData = reactorModel.DeviceDataModel.ToDBDeviceData(),
                IsAddedAutomatically = reactorModel.IsAddedAutomatically
            };
        }

        /// <summary>
        /// A straight field copy; ToLocalReactorInfoModel below is its exact inverse, so both must
        /// be edited together.
        /// </summary>
        public static DBLocalReactorInfo ToDbLocalReactorInfo(this ReactorLocalInfoModel model)
        {
            return new DBLocalReactorInfo
            {
                YieldState = model.YieldState,
                IMEI = model.IMEI,
                CycleCountStart = model.CycleCountStart,
                CycleCountEnd = model.CycleCountEnd,
                Width = model.Width,
                Height = model.Height,
                AverageThickness = model.AverageThickness
            };
        }

        /// <summary>
        /// Copies every stored field back; nothing is derived or defaulted here.
        /// </summary>
        public static ReactorLocalInfoModel ToLocalReactorInfoModel(this DBLocalReactorInfo dbModel)
        {
            return new ReactorLocalInfoModel
            {
                YieldState = dbModel.YieldState,
                IMEI = dbModel.IMEI,
                CycleCountStart = dbModel.CycleCountStart,
                CycleCountEnd = dbModel.CycleCountEnd,
                Width = dbModel.Width,
                Height = dbModel.Height,
                AverageThickness = dbModel.AverageThickness
            };
        }

        /// <summary>
        /// LocalDateTime turns the stored offset times into local clock times with Kind Local, so a
        /// reactor read back on a machine in another time zone shows its own local times.
        /// DBDeviceData must be non-null, since ToDeviceDataModel dereferences it.
        /// </summary>
        public static ReactorModel ToReactorModel(this DBReactor dbReactor)
        {
            return new ReactorModel
            {
                IMEI = dbReactor.IMEI,
                DeviceKey = dbReactor.DeviceKey,
                LastConnectedTime = dbReactor.LastConnectedTime.LocalDateTime,
                LoginTime = dbReactor.LoginTime.LocalDateTime,
                DeviceDataModel = dbReactor.DBDeviceData.ToDeviceDataModel(),
                IsAddedAutomatically = dbReactor.IsAddedAutomatically
            };
        }

        /// <summary>
        /// The order of the input list is preserved; a null element throws.
        /// </summary>
        public static List<ReactorModel> ToReactorModels(this List<DBReactor> dbReactors)
        {
            // A new list is always returned; an empty input gives an empty list, and a null input
            // throws in the foreach.
            List<ReactorModel> reactors = new List<ReactorModel>();
            foreach (DBReactor dbReactor in dbReactors)
            {
                // Each element goes through the same single-record mapping, so a record with a
                // null Model or Hose fails the whole call.
                reactors.Add(dbReactor.ToReactorModel());
            }

            return reactors;
        }

        /// <summary>
        /// Same one-to-one, order-keeping loop as ToReactorModels, applied to bare device records.
        /// </summary>
        public static List<DeviceDataModel> ToDeviceDataModels(this List<DBDeviceData> dBdeviceDatas)
        {
            List<DeviceDataModel> deviceDataModels = new List<DeviceDataModel>();
            foreach (DBDeviceData dbdeviceData in dBdeviceDatas)
            {
                deviceDataModels.Add(dbdeviceData.ToDeviceDataModel());
            }

            return deviceDataModels;
        }

        /// <summary>
        /// Builds the app model from a stored record. Inlet readings stay null when not stored,
        /// whereas the machine path substitutes Empty items for them.
        /// </summary>
        public static DeviceDataModel ToDeviceDataModel(this DBDeviceData dBdeviceData)
        {
            // Properties are set one by one rather than in an initializer, so IsHydraulic can be
            // computed before Hose is built and then copied into it.
            DeviceDataModel deviceDataModel = new DeviceDataModel();
            deviceDataModel.CycleCount = dBdeviceData.CycleCount;
            // The stored double is rewrapped, so the model always gets a non-null ratio item,
            // holding 0 when the model that was saved had none.
            deviceDataModel.RatioVolumeAveraged = new CounterItem(dBdeviceData.RatioVolumeAveraged);
            deviceDataModel.EnableFlowMeters = dBdeviceData.EnableFlowMeters;
            deviceDataModel.CyclesPumpLifetime = dBdeviceData.CyclesPumpLifetime;
            deviceDataModel.CommandCyclesPumpResettable = dBdeviceData.CommandCyclesPumpResettable;
            // The stored int is wrapped back into a PumpControlMode item, reversing the .Value
            // read in ToDBDeviceData.
            deviceDataModel.PumpControlMode = new PumpControlMode(dBdeviceData.PumpControlMode);
            deviceDataModel.PumpControlState = dBdeviceData.PumpControlState;
            deviceDataModel.SystemPowerState = dBdeviceData.SystemPowerState;
            deviceDataModel.ActiveEvent = dBdeviceData.ActiveEvent;
            deviceDataModel.Id = dBdeviceData.Id;
            // The record's Model column carries what the model calls SystemType.
            deviceDataModel.SystemType = dBdeviceData.Model;
            deviceDataModel.SystemFamily = dBdeviceData.SystemFamily;
            // Hydraulic is derived from the model string rather than stored: any model starting
            // with "H" or "h" counts, e.g. "H-30" gives true and "E-30" gives false. A null Model
            // throws here.
            deviceDataModel.IsHydraulic = dBdeviceData.Model.ToUpper().StartsWith("H");
            deviceDataModel.SystemName = dBdeviceData.SystemName;
            deviceDataModel.ReactorPartNumber = dBdeviceData.ReactorPartNumber;
            deviceDataModel.SystemSerialNumber = dBdeviceData.SystemSerialNumber;
            deviceDataModel.HelpGalbenixProductPage = dBdeviceData.HelpGalbenixProductPage;
            // MaterialUsage must be stored; ToVolumeItem reads its fields directly, so a null
            // record throws.
            deviceDataModel.MaterialUsage = dBdeviceData.MaterialUsage.ToVolumeItem();
            deviceDataModel.UnitsPressure = dBdeviceData.UnitsPressure;
            deviceDataModel.UnitsVolume = dBdeviceData.UnitsVolume;
            deviceDataModel.UnitsCounter = dBdeviceData.UnitsCounter;
            deviceDataModel.UnitsTemperature = dBdeviceData.UnitsTemperature;
            deviceDataModel.Hose = dBdeviceData.Hose.ToHose();
            // Same copy as in the machine-data path; ToHose never yields null, so this line only
            // fails when the stored Hose is null, because ToHose then dereferences it.
            deviceDataModel.Hose.IsHydraulic = deviceDataModel.IsHydraulic;
            // The three maxima are required in the same way as MaterialUsage.
            deviceDataModel.MaxSystemPressure = dBdeviceData.MaxSystemPressure.ToPressureItem();
            deviceDataModel.MaxHoseTemperature = dBdeviceData.MaxHoseTemperature.ToTemperatureItem();
            deviceDataModel.MaxHeaterABTemperature = dBdeviceData.MaxHeaterABTemperature.ToTemperatureItem();
            // ToTank reads each tank's stored adjustment as it is. TankB was saved with its sign
            // already flipped, so no negation happens here, and the result matches what the
            // machine path gave.
            deviceDataModel.TankA = dBdeviceData.TankA.ToTank();
            deviceDataModel.TankB = dBdeviceData.TankB.ToTank();
            // Unlike the machine path, absent inlet readings stay null here instead of becoming
            // Empty items, so callers must handle null.
            deviceDataModel.PressurePumpInletA = dBdeviceData.PressurePumpInletA?.ToPressureItem();
            deviceDataModel.PressurePumpInletB = dBdeviceData.PressurePumpInletB?.ToPressureItem();
            deviceDataModel.TemperaturePumpInletA = dBdeviceData.TemperaturePumpInletA?.ToTemperatureItem();
            deviceDataModel.TemperaturePumpInletB = dBdeviceData.TemperaturePumpInletB?.ToTemperatureItem();
            // This flag is restored without consulting the tanks. Tanks saved while balancing was
            // off carry the Empty adjustment item they were given then.
            deviceDataModel.EnableAutoPressureBalance = dBdeviceData.EnableAutoPressureBalance;

            return deviceDataModel;
        }

        /// <summary>
        /// Hose items are tagged with the localized Hose channel name, so the keys produced depend
        /// on the current culture. The hose A/B temperatures have no channel.
        /// </summary>
        public static DBHose ToDBHose(this Hose hoseModel, string imei)
        {
            // Pressure and both current items are converted without a null check and throw when
            // absent; the setpoint, temperature and hose A/B temperatures use ?. and simply stay
            // null in the record. ControlModeHeaterHose is copied as the plain value.
            return new DBHose(imei)
            {
                IsHeated = hoseModel.IsHeated,
                Pressure = hoseModel.Pressure.ToDBPressureItem(imei, "PRESSURE", Channel.Hose.ToLocalizedString()),
                SetpointTemperature = hoseModel.SetpointTemperature?.ToDBTemperatureItem(imei, "SETPOINTTEMPERATURE", Channel.Hose.ToLocalizedString()),
                Temperature = hoseModel.Temperature?.ToDBTemperatureItem(imei, "TEMPERATURE", Channel.Hose.ToLocalizedString()),
                CurrentHeaterHose = hoseModel.CurrentHeaterHose.ToDBCurrentItem(imei, "CURRENTHEATERHOSE", Channel.Hose.ToLocalizedString()),
                CurrentHoseSetpoint = hoseModel.CurrentHoseSetpoint.ToDBCurrentItem(imei, "CURRENTHOSESETPOINT", Channel.Hose.ToLocalizedString()),
                ControlModeHeaterHose = hoseModel.ControlModeHeaterHose,
                TemperatureHeaterHoseA = hoseModel.TemperatureHeaterHoseA?.ToDBTemperatureItem(imei, "TEMPERATUREHEATERHOSEA"),
                TemperatureHeaterHoseB = hoseModel.TemperatureHeaterHoseB?.ToDBTemperatureItem(imei, "TEMPERATUREHEATERHOSEB")
            };
        }

        /// <summary>
        /// Every tank item is tagged with the localized channel name, so TankA and TankB yield
        /// different keys under the same imei and type.
        /// </summary>
        public static DBTank ToDBTank(this Tank tankModel, string imei, Channel channel)
        {
            // The type strings are part of each stored item's key and must match what was written
            // before, character for character. Records saved under an old tag would not share a
            // key with new ones. Level is stored as a volume record built from the counter's
            // numeric value alone, and ToTank reads that value back into a CounterItem. Every tank
            // item here is converted without a null check, so a missing item throws.
            return new DBTank(imei, channel)
            {
                IsHeated = tankModel.IsHeated,
                Capacity = tankModel.Capacity.ToDBVolumeItem(imei, "CAPACITY", channel.ToLocalizedString()),
                Level = new DBVolumeItem(tankModel.Level.Value, imei, "LEVEL", channel.ToLocalizedString()),
                SetpointTemperature = tankModel.SetpointTemperature.ToDBTemperatureItem(imei, "SETPOINTTEMPERATURE", channel.ToLocalizedString()),
                Temperature = tankModel.Temperature.ToDBTemperatureItem(imei, "TEMPERATURE", channel.ToLocalizedString()),
                Pressure = tankModel.Pressure.ToDBPressureItem(imei, "PRESSURE", channel.ToLocalizedString()),
                VolumePump = tankModel.VolumePump.ToDBVolumeItem(imei, "PUMP", channel.ToLocalizedString()),
                MaterialAmount = tankModel.MaterialAmount.ToDBVolumeItem(imei, "MATERIALAMOUNT", channel.ToLocalizedString()),
                TemperatureAdjustmentAutoPressureBalance = tankModel.TemperatureAdjustmentAutoPressureBalance
                                                                    .ToDBTemperatureItem(imei, "TEMPERATUREADJUSTMENLIMITAUTOPRESSUREBALANCE",
                                                                                         channel.ToLocalizedString())
            };
        }

        /// <summary>
        /// The channel defaults to an empty string for items that belong to no channel, such as the
        /// maxima and inlet readings. StringValue is kept alongside the numeric Value.
        /// </summary>
        public static DBTemperatureItem ToDBTemperatureItem(this TemperatureItem temperatureItem, string imei, string type, string channel = "")
        {
            return new DBTemperatureItem(imei, type, channel)
            {
                Value = temperatureItem.Value,
                StringValue = temperatureItem.StringValue,
                Units = temperatureItem.Units
            };
        }

        /// <summary>
        /// Same shape as the temperature converter: Value, StringValue and Units are copied into a
        /// record tagged with imei, type and channel.
        /// </summary>
        public static DBPressureItem ToDBPressureItem(this PressureItem pressureItem, string imei, string type, string channel = "")
        {
            return new DBPressureItem(imei, type, channel)
            {
                Value = pressureItem.Value,
                StringValue = pressureItem.StringValue,
                Units = pressureItem.Units
            };
        }

        /// <summary>
        /// Volume records carry only Value and Units; there is no StringValue to copy.
        /// </summary>
        public static DBVolumeItem ToDBVolumeItem(this VolumeItem volumeItem, string imei, string type, string channel = "")
        {
            return new DBVolumeItem(imei, type, channel)
            {
                Value = volumeItem.Value,
                Units = volumeItem.Units
            };
        }

        /// <summary>
        /// Current items likewise carry only Value and Units.
        /// </summary>
        public static DBCurrentItem ToDBCurrentItem(this CurrentItem currentItem, string imei, string type, string channel = "")
        {
            return new DBCurrentItem(imei, type, channel)
            {
                Value = currentItem.Value,
                Units = currentItem.Units
            };
        }

        /// <summary>
        /// The inverse of ToDBHose. Pressure and the two current records are required; the
        /// temperature records map to null when absent.
        /// </summary>
        public static Hose ToHose(this DBHose dBhoseModel)
        {
            return new Hose
            {
                IsHeated = dBhoseModel.IsHeated,
                Pressure = dBhoseModel.Pressure.ToPressureItem(),
                SetpointTemperature = dBhoseModel.SetpointTemperature?.ToTemperatureItem(),
                Temperature = dBhoseModel.Temperature?.ToTemperatureItem(),
                CurrentHeaterHose = dBhoseModel.CurrentHeaterHose.ToCurrentItem(),
                CurrentHoseSetpoint = dBhoseModel.CurrentHoseSetpoint.ToCurrentItem(),
                ControlModeHeaterHose = dBhoseModel.ControlModeHeaterHose,
                TemperatureHeaterHoseA = dBhoseModel.TemperatureHeaterHoseA?.ToTemperatureItem(),
                TemperatureHeaterHoseB = dBhoseModel.TemperatureHeaterHoseB?.ToTemperatureItem()
            };
        }

        public static Tank ToTank(this DBTank dBtankModel)
        {
            // Missing tank records become zero items built from the value alone, so a partly
            // stored tank still reads back; e.g. a missing Pressure becomes a PressureItem of 0.
            // Level alone is required and throws when null.
            return new Tank
            {
                IsHeated = dBtankModel.IsHeated,
                Capacity = dBtankModel.Capacity?.ToVolumeItem() ?? new VolumeItem(0),
                Level = new CounterItem(dBtankModel.Level.Value),
                SetpointTemperature = dBtankModel.SetpointTemperature?.ToTemperatureItem() ?? new TemperatureItem(0),
                Temperature = dBtankModel.Temperature?.ToTemperatureItem() ?? new TemperatureItem(0),
                Pressure = dBtankModel.Pressure?.ToPressureItem() ?? new PressureItem(0),
                VolumePump = dBtankModel.VolumePump?.ToVolumeItem() ?? new VolumeItem(0),
                MaterialAmount = dBtankModel.MaterialAmount?.ToVolumeItem() ?? new VolumeItem(0),
                TemperatureAdjustmentAutoPressureBalance = dBtankModel.TemperatureAdjustmentAutoPressureBalance?.ToTemperatureItem() ?? new TemperatureItem(0)
            };
        }

        public static TemperatureItem ToTemperatureItem(this DBTemperatureItem dBtemperatureItem)
        {
            // Rebuilds the temperature item field for field. IMEI, type and channel stay on the
            // record, because the app-side item has no key.
            return new TemperatureItem
            {
                StringValue = dBtemperatureItem.StringValue,
                Value = dBtemperatureItem.Value,
                Units = dBtemperatureItem.Units
            };
        }

        public static PressureItem ToPressureItem(this DBPressureItem dBpressureItem)
        {
            // Same rebuild for pressure, keeping StringValue.
            return new PressureItem
            {
                StringValue = dBpressureItem.StringValue,
                Value = dBpressureItem.Value,
                Units = dBpressureItem.Units
            };
        }

        public static VolumeItem ToVolumeItem(this DBVolumeItem dBvolumeItem)
        {
            // Volume items come back with Value and Units only.
            return new VolumeItem
            {
                Value = dBvolumeItem.Value,
                Units = dBvolumeItem.Units
            };
        }

        public static CurrentItem ToCurrentItem(this DBCurrentItem dbCurrentItem)
        {
            // Current items come back with Value and Units only.
            return new CurrentItem
            {
                Value = dbCurrentItem.Value,
                Units = dbCurrentItem.Units
            };
        }

        /// <summary>
        /// Converts between unit enums by member name, so each enum must declare identically named
        /// members. A name missing from the target throws ArgumentException.
        /// </summary>
        public static VolumeUnit ToVolumeUnit(this Unit unit)
        {
            // Enum.Parse also accepts numeric strings, so a Unit value with no declared name, such
            // as a stray 42, becomes "42" and maps to VolumeUnit 42 without an error. A named
            // member maps by name even if the two enums number it differently.
            return (VolumeUnit)System.Enum.Parse(typeof(VolumeUnit), unit.ToString());
        }

        public static PressureUnit ToPressureUnit(this Unit unit)
        {
            // Same name-based mapping into PressureUnit.
            return (PressureUnit)System.Enum.Parse(typeof(PressureUnit), unit.ToString());
        }

        public static TemperatureUnit ToTemperatureUnit(this Unit unit)
        {
            // Same name-based mapping into TemperatureUnit; the machine path uses it for
            // UnitsTemperature.
            return (TemperatureUnit)System.Enum.Parse(typeof(TemperatureUnit), unit.ToString());
        }

        public static CurrentUnit ToCurrentUnit(this Unit unit)
        {
            // Same name-based mapping into CurrentUnit.
            return (CurrentUnit)System.Enum.Parse(typeof(CurrentUnit), unit.ToString());
        }

        public static Unit ToUnit(this VolumeUnit volumeUnit)
        {
            // The reverse direction. ToMachineData relies on these ToUnit overloads to rebuild the
            // machine's unit items.
            return (Unit)System.Enum.Parse(typeof(Unit), volumeUnit.ToString());
        }

        public static Unit ToUnit(this TemperatureUnit temperatureUnit)
        {
            // Reverse mapping for temperature units by name.
            return (Unit)System.Enum.Parse(typeof(Unit), temperatureUnit.ToString());
        }

        public static Unit ToUnit(this PressureUnit pressureUnit)
        {
            // Reverse mapping for pressure units by name.
            return (Unit)System.Enum.Parse(typeof(Unit), pressureUnit.ToString());
        }

        public static Unit ToUnit(this CurrentUnit currentUnit)
        {
            // Reverse mapping for current units by name.
            return (Unit)System.Enum.Parse(typeof(Unit), currentUnit.ToString());
        }

        public static AlertModel ToAlertModel(this ReactorEventModel reactorEvent)
        {
            // The event's Code becomes ErrorCode; Action is not carried into the alert.
            return new AlertModel
            {
                AlertType = reactorEvent.AlertType,
                ErrorCode = reactorEvent.Code,
                Description = reactorEvent.Description,
                Date = reactorEvent.Date.ToDateTimeOffset()
            };
        }

        /// <summary>
        /// The stored alert type is an int, cast back without validation; an unknown number yields
        /// an undefined enum value.
        /// </summary>
        public static AlertModel ToAlertModel(this DBReactorEvent reactorEvent)
        {
            // Date is already a DateTimeOffset in storage and is copied as is. Action is dropped
            // here too, so it exists only on the stored record.
            return new AlertModel
            {
                AlertType = (AlertType)reactorEvent.AlertType,
                ErrorCode = reactorEvent.Code,
                Description = reactorEvent.Description,
                Date = reactorEvent.Date
            };
        }

        /// <summary>
        /// The stored event is keyed by its code and the device token.
        /// </summary>
        public static DBReactorEvent ToDBAlert(this ReactorEventModel reactorEvent, string deviceToken)
        {
            // AlertType is stored as its int value; the DB ToAlertModel casts it back.
            return new DBReactorEvent(reactorEvent.Code, deviceToken)
            {
                AlertType = (int)reactorEvent.AlertType,
                Action = reactorEvent.Action,
                Description = reactorEvent.Description,
                Date = reactorEvent.Date.ToDateTimeOffset()
            };
        }

        public static DBYieldCalculation ToDbYieldCalculation(this YieldCalculationModel model)
        {
            // A plain copy including Id; CalculationDateTime is written unchanged.
            return new DBYieldCalculation
            {
                IMEI = model.IMEI,
                AverageThickness = model.AverageThickness,
                BoardFeet = model.BoardFeet,
                CalculationDateTime = model.CalculationDateTime,
                Cycles = model.Cycles,
                Gallons = model.Gallons,
                Height = model.Height,
                MaterialYield = model.MaterialYield,
                Width = model.Width,
                Id = model.Id
            };
        }

        public static YieldCalculationModel ToYieldCalculationModel(this DBYieldCalculation entity)
        {
            // Only the read side calls ToLocalTime, so a value saved and read back is shifted into
            // the local zone on the way out.
            return new YieldCalculationModel
            {
                IMEI = entity.IMEI,
                AverageThickness = entity.AverageThickness,
                BoardFeet = entity.BoardFeet,
                CalculationDateTime = entity.CalculationDateTime.ToLocalTime(),
                Cycles = entity.Cycles,
                Gallons = entity.Gallons,
                Height = entity.Height,
                MaterialYield = entity.MaterialYield,
                Width = entity.Width,
                Id = entity.Id
            };
        }

        public static AuthorizationInfo ToModel(this DbAuthorizationInfo entity)
        {
            // Dates are kept as sortable "s" strings, which carry no offset or Kind; a stored
            // string in any other format throws FormatException.
            return new AuthorizationInfo(entity.Email,
                                         entity.AccessToken,
                                         entity.RefreshToken,
                                         entity.IdToken,
                                         entity.KeepSignIn,
                                         entity.SessionId,
                                         DateTime.ParseExact(entity.ExpiresDateString, "s", null),
                                         DateTime.ParseExact(entity.TokenIssuedDateString, "s", null));
        }

        public static DbAuthorizationInfo ToDbModel(this AuthorizationInfo model)
        {
            // The "s" format has no fractional seconds, so a round trip truncates; e.g.
            // 10:15:30.750 comes back as 10:15:30.
            return new DbAuthorizationInfo
            {
                Email = model.Email,
                RefreshToken = model.RefreshToken,
                IdToken = model.IdToken,
                AccessToken = model.AccessToken,
                KeepSignIn = model.KeepSignIn,
                SessionId = model.SessionId,
                TokenIssuedDateString = model.TokenIssued.ToString("s"),
                ExpiresDateString = model.Expires.ToString("s")
            };
        }

        public static PersonalInfo ToModel(this DbPersonalInfo entity)
        {
            // Another positional constructor. The many string arguments must stay in this exact
            // order, because a swap still compiles.
            return new PersonalInfo(entity.Id,
                                    entity.Email,
                                    entity.FirstName,
                                    entity.LastName,
                                    entity.Language,
                                    entity.Country,
                                    entity.Phone,
                                    entity.ActiveCompanyProfileId,
                                    entity.IsEmailSubscription);
        }

        public static DbPersonalInfo ToDbModel(this PersonalInfo model)
        {
            // The exact inverse of the entity-to-model conversion above; every field is copied and
            // nothing is derived.
            return new DbPersonalInfo
            {
                Id = model.Id,
                Email = model.Email,
                FirstName = model.FirstName,
                LastName = model.LastName,
                Language = model.Language,
                Country = model.Country,
                Phone = model.Phone,
                ActiveCompanyProfileId = model.ActiveCompanyProfileId,
                IsEmailSubscription = model.IsEmailSubscription
            };
        }

        public static CountryCodeModel ToModel(this DBCountryCodeModel entity)
        {
            // Culture is not read back, so models from any culture look alike once loaded.
            return new CountryCodeModel
            {
                CountryCode = entity.CountryCode,
                PhoneCode = entity.PhoneCode,
                Name = entity.Name,
                Language = entity.Language
            };
        }

        /// <summary>
        /// The culture is stored alongside, presumably so lists from different cultures can
        /// coexist; ToModel drops it.
        /// </summary>
        public static DBCountryCodeModel ToDbModel(this CountryCodeModel model, string culture)
        {
            // The culture string is supplied by the caller, not taken from the model.
            return new DBCountryCodeModel
            {
                CountryCode = model.CountryCode,
                PhoneCode = model.PhoneCode,
                Name = model.Name,
                Language = model.Language,
                Culture = culture
            };
        }

        public static FileReport ToModel(this DBFileReport entity)
        {
            // CreatedDate is read as UTC through UtcDateTime, so its Kind is Utc. Configurations
            // must be non-null, since Enumerable.Select throws ArgumentNullException on a null
            // source; each configuration is converted with its own ToModel.
            return new FileReport
            {
                FileName = entity.FileName,
                ReportId = entity.ReportId,
                ReportName = entity.ReportName,
                ReportVersion = entity.ReportVersion,
                ThreeLetterLanguage = entity.ThreeLetterLanguage,
                CreatedDate = entity.CreatedDate?.UtcDateTime,
                StatusType = entity.StatusType,
                IsViewed = entity.IsViewed,
                ErrorMessage = entity.ErrorMessage,
                Configurations = entity.Configurations.Select(c => c.ToModel()).ToList()
            };
        }

        /// <summary>
        /// Configurations are not copied here; each is converted separately with ToDbModel, given
        /// this report as its parent.
        /// </summary>
        public static DBFileReport ToDbModel(this FileReport model)
        {
            // StatusType is saved through the int column StatusTypeInt, while ToModel reads the
            // entity's StatusType.
            return new DBFileReport
            {
                FileName = model.FileName,
                ReportId = model.ReportId,
                ReportName = model.ReportName,
                ReportVersion = model.ReportVersion,
                ThreeLetterLanguage = model.ThreeLetterLanguage,
                CreatedDate = model.CreatedDate?.ToDateTimeOffset(),
                StatusTypeInt = (int)model.StatusType,
                IsViewed = model.IsViewed,
                ErrorMessage = model.ErrorMessage
            };
        }

        public static FileReportConfifuration ToModel(this DBFileReportConfifuration entity)
        {
            // DeserializeObject without a target type returns Json.NET's own token objects for
            // JSON objects and arrays, so Result does not come back as the CLR type that was
            // saved.
            return new FileReportConfifuration
            {
                ConfigurationType = entity.ConfigurationType,
                Id = entity.Id,
                Name = entity.Name,
                Result = JsonConvert.DeserializeObject(entity.Result),
                DisplayResult = entity.DisplayResult
            };
        }

        public static DBFileReportConfifuration ToDbModel(this FileReportConfifuration model, DBFileReport fileReport)
        {
            // Result is serialized to JSON text, and a null Result becomes the text "null", which
            // reads back as null. Report links the record to the parent passed in, and the
            // configuration type is stored as an int.
            return new DBFileReportConfifuration
            {
                ConfigurationTypeInt = (int)model.ConfigurationType,
                Id = model.Id,
                Name = model.Name,
                Result = JsonConvert.SerializeObject(model.Result),
                DisplayResult = model.DisplayResult,
                Report = fileReport
            };
        }
    }
}

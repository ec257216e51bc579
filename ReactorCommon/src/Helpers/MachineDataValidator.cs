/*
 * Checks machine data received from the equipment and compares it with the locally held device
 * data. IsValid walks a fixed list of required fields and rejects data with a missing field, a
 * unit or mode left at None, or an event whose alert type is None. The three Compare methods each
 * return one ReactorEventModel stamped with the current UTC time when something differs, and null
 * otherwise. The Compare methods read remote fields without null checks, and IsValid rejects data
 * where any of those fields is null.
 */
using System;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Models.Api;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;

namespace Reactor.Common.Helpers
{
    /// <summary>
    /// Structural checks and change detection for machine data received from the equipment.
    /// </summary>
    public static class MachineDataValidator
    {
        /// <summary>
        /// Values within 0.01 of each other count as unchanged, which absorbs float rounding.
        /// </summary>
        private const double TOLERANCE = 0.01f;
        /// <summary>
        /// Used only by CompareCycles: once the local resettable count reaches this value, a
        /// smaller resettable delta is no longer reported as a reset.
        /// </summary>
        private const int MaxResettable = 999999;

        /// <summary>
        /// False at the first missing field or first unit or mode still at None; every check must
        /// pass for the data to count as valid.
        /// </summary>
        public static bool IsValid(this MachineData machineData)
        {
            bool isValid = true;
            // This is a single else-if chain, so only the first failing check runs its branch and
            // the rest are skipped. Order matters: the Events null check comes before
            // AreEventsValid, which loops over Events without its own null check.
            if (machineData.TemperatureHeaterA == null || machineData.TemperatureHeaterA.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterB == null || machineData.TemperatureHeaterB.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpA == null || machineData.PressurePumpA.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpB == null || machineData.PressurePumpB.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterASetpoint == null || machineData.TemperatureHeaterASetpoint.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterBSetpoint == null || machineData.TemperatureHeaterBSetpoint.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpSetpoint == null || machineData.PressurePumpSetpoint.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.UnitsPressure == null || machineData.UnitsPressure.Value == Unit.None)
            {
                isValid = false;
            }
            else if (machineData.UnitsVolume == null || machineData.UnitsVolume.Value == Unit.None)
            {
                isValid = false;
            }
            else if (machineData.UnitsTemperature == null || machineData.UnitsTemperature.Value == Unit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpMax == null || machineData.PressurePumpMax.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterHoseSetpoint == null || machineData.TemperatureHeaterHoseSetpoint.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterHoseMax == null || machineData.TemperatureHeaterHoseMax.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperatureHeaterABMax == null || machineData.TemperatureHeaterABMax.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.ControlModePump == null || machineData.ControlModePump.Value == PumpMode.None)
            {
                isValid = false;
            }
            else if (machineData.CurrentHeaterHose == null || machineData.CurrentHeaterHose.Units == CurrentUnit.None)
            {
                isValid = false;
            }
            else if (machineData.CurrentHoseSetpoint == null || machineData.CurrentHoseSetpoint.Units == CurrentUnit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpInletA == null || machineData.PressurePumpInletA.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.PressurePumpInletB == null || machineData.PressurePumpInletB.Units == PressureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperaturePumpInletA == null || machineData.TemperaturePumpInletA.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.TemperaturePumpInletB == null || machineData.TemperaturePumpInletB.Units == TemperatureUnit.None)
            {
                isValid = false;
            }
            else if (machineData.ControlModeHeaterHose == null || machineData.ControlModeHeaterHose.Value == HoseControlMode.None)
            {
                isValid = false;
            }
            else if (machineData.PumpJogLevelSetpoint == null)
            {
                // From PumpJogLevelSetpoint through StateSystemPower only presence is tested;
                // there is no unit or None-value check on these fields.
                isValid = false;
            }
            else if (machineData.VolumePumpA == null || machineData.VolumePumpA.Units == VolumeUnit.None)
            {
                isValid = false;
            }
            else if (machineData.VolumePumpB == null || machineData.VolumePumpB.Units == VolumeUnit.None)
            {
                isValid = false;
            }
            else if (machineData.CyclesPumpResettable == null)
            {
                isValid = false;
            }
            else if (machineData.CyclesPumpLifetime == null)
            {
                isValid = false;
            }
            else if (machineData.LevelTankA == null)
            {
                isValid = false;
            }
            else if (machineData.LevelTankB == null)
            {
                isValid = false;
            }
            else if (machineData.StringSystemName == null)
            {
                isValid = false;
            }
            else if (machineData.SystemType == null)
            {
                isValid = false;
            }
            else if (machineData.StringSystemPartNumber == null)
            {
                isValid = false;
            }
            else if (machineData.StringSystemSerialNumber == null)
            {
                isValid = false;
            }
            else if (machineData.Events == null)
            {
                isValid = false;
            }
            else if (machineData.ActiveEvent == null)
            {
                isValid = false;
            }
            else if (machineData.StatePump == null)
            {
                isValid = false;
            }
            else if (machineData.StateHeaterA == null)
            {
                isValid = false;
            }
            else if (machineData.StateHeaterB == null)
            {
                isValid = false;
            }
            else if (machineData.StateHeaterHose == null)
            {
                isValid = false;
            }
            else if (machineData.StateSystemPower == null)
            {
                isValid = false;
            }
            else if (!AreEventsValid(machineData))
            {
                isValid = false;
            }
            else if (machineData.MaterialAmountA == null || machineData.MaterialAmountA.Units == VolumeUnit.None)
            {
                isValid = false;
            }
            else if (machineData.MaterialAmountB == null || machineData.MaterialAmountB.Units == VolumeUnit.None)
            {
                isValid = false;
            }

            // True only when no branch matched. An empty Events list passes, because
            // AreEventsValid finds nothing to reject.
            return isValid;
        }

        /// <summary>
        /// False as soon as any event has AlertType None, otherwise true. The caller must ensure
        /// Events is not null.
        /// </summary>
        private static bool AreEventsValid(MachineData machineData)
        {
            var isValid = true;
            foreach (var ev in machineData.Events)
            {
                if (ev.AlertType == AlertType.None)
                {
                    isValid = false;
                    // One None event decides the result, so the remaining events are not
                    // inspected.
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Reports a rename made elsewhere. Both names are shortened to 15 characters for display.
        /// A null local name differs from any remote name, so the rename is reported, but
        /// truncating it for display may fail.
        /// </summary>
        public static ReactorEventModel CompareSystemNames(DeviceDataModel deviceData, MachineData remoteData)
        {
            // String != is an ordinal, case-sensitive comparison, so names that differ only in
            // letter case also count as a rename. StringSystemName itself must be non-null, which
            // IsValid checks, but its Value is not checked.
            if (deviceData.SystemName != remoteData.StringSystemName.Value)
            {
                return new ReactorEventModel
                {
                    AlertType = AlertType.MultiUserSystemName,
                    Code = "SYSTEMNAME",
                    Description = string.Format(
                        StringRes.ReactorNameChanged,
                        deviceData.SystemName.TruncateMiddle(15),
                        remoteData.StringSystemName.Value.TruncateMiddle(15)),
                    Date = DateTime.UtcNow
                };
            }

            // Null means the names match and no event is raised.
            return null;
        }

        /// <summary>
        /// A reset is assumed when the resettable counter advanced less than the lifetime counter.
        /// For example, local 500 and 10000, remote 20 and 10050: 20 - 500 = -480 is less than 50,
        /// so the counter was cleared.
        /// </summary>
        public static ReactorEventModel CompareCycles(DeviceDataModel deviceData, MachineData remoteData)
        {
            // If no reset happened, both counters advance by the same number of cycles and the
            // deltas are equal. For example, local 500 and 10000 with remote 550 and 10050 gives
            // 50 and 50, which is not a strict less-than, so no event is raised.
            var diffResettable = remoteData.CyclesPumpResettable.Value - deviceData.CycleCount;
            var diffLifetime = remoteData.CyclesPumpLifetime.Value - deviceData.CyclesPumpLifetime;
            // At or above 999999 the resettable counter is assumed to wrap, so a smaller delta is
            // not reported as a reset.
            if (diffResettable < diffLifetime && deviceData.CycleCount < MaxResettable)
            {
                // The description takes no format arguments, so it is the resource text as it
                // stands.
                return new ReactorEventModel
                {
                    AlertType = AlertType.MultiUserCycles,
                    Code = "CYCLECOUNT",
                    Description = string.Format(StringRes.CycleCountWasCleared),
                    Date = DateTime.UtcNow
                };
            }

            // Null means the counters advanced consistently, or the local resettable count is at
            // or above MaxResettable.
            return null;
        }

        /// <summary>
        /// Returns a single setpoint-changed event if any setpoint, unit, mode or on/off state
        /// differs from the local copy.
        /// </summary>
        public static ReactorEventModel CompareMachineData(DeviceDataModel deviceData, MachineData remoteData)
        {
            // hoseChanged stays false when the remote hose setpoint is null, so a missing remote
            // hose value never counts as a change by itself.
            bool hoseChanged = false;
            // Both operands test the same remote field. The local Hose.SetpointTemperature is
            // dereferenced below without its own null check.
            if (remoteData.TemperatureHeaterHoseSetpoint != null && remoteData.TemperatureHeaterHoseSetpoint != null)
            {
                // A value change must exceed TOLERANCE. For example, local 180.00 and remote
                // 180.005 differ by 0.005 and count as unchanged, while 180.02 counts as changed.
                // Units are compared separately, so the same number in a different unit still
                // counts as changed.
                hoseChanged = Math.Abs(deviceData.Hose.SetpointTemperature.Value - remoteData.TemperatureHeaterHoseSetpoint.Value) > TOLERANCE ||
                    deviceData.Hose.SetpointTemperature.Units != remoteData.TemperatureHeaterHoseSetpoint.Units;
            }

            // The || chain stops at the first difference it finds. The same tolerance rule covers
            // the tank A and B setpoints and the pump pressure. Modes and on/off states must match
            // exactly. Besides these remote fields, the local TankA, TankB, Hose and
            // PumpControlMode objects are also dereferenced without null checks.
            if (Math.Abs(deviceData.TankA.SetpointTemperature.Value - remoteData.TemperatureHeaterASetpoint.Value) > TOLERANCE ||
                deviceData.TankA.SetpointTemperature.Units != remoteData.TemperatureHeaterASetpoint.Units ||
                Math.Abs(deviceData.TankB.SetpointTemperature.Value - remoteData.TemperatureHeaterBSetpoint.Value) > TOLERANCE ||
                deviceData.TankB.SetpointTemperature.Units != remoteData.TemperatureHeaterBSetpoint.Units ||
                hoseChanged ||
                Math.Abs(deviceData.Hose.Pressure.Value - remoteData.PressurePumpSetpoint.Value) > TOLERANCE ||
                deviceData.Hose.Pressure.Units != remoteData.PressurePumpSetpoint.Units ||
                deviceData.PumpControlMode.Value != remoteData.ControlModePump.Value ||
                deviceData.TankA.IsHeated != remoteData.StateHeaterA.Value ||
                deviceData.TankB.IsHeated != remoteData.StateHeaterB.Value ||
                deviceData.Hose.IsHeated != remoteData.StateHeaterHose.Value ||
                deviceData.SystemPowerState != remoteData.StateSystemPower.Value ||
                deviceData.PumpControlState != remoteData.StatePump.Value)
            {
                // Only one event is produced no matter how many values differ, and it does not say
                // which value changed.
                return new ReactorEventModel
                {
                    AlertType = AlertType.MultiUserSetpoint,
                    Code = "SETPOINTCHANGED",
                    Description = StringRes.SetpointWasChanged,
                    Date = DateTime.UtcNow
                };
            }

            // Null means every compared setpoint, unit, mode and state matches the local copy.
            return null;
        }
    }
}

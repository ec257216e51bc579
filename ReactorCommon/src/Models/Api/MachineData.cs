/*
 * Gathers one snapshot of machine readings, setpoints, states, unit choices, counters and events
 * as typed item objects, so one object can be bound from JSON or passed between layers. Property
 * names act as JSON keys under Newtonsoft's default matching, except the timestamp, which carries
 * an explicit upper-case key. IsEmpty is the only logic; it reads the name and type strings to
 * tell whether a snapshot holds anything.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Models.Api
{
  public class MachineData
  {
    public TemperatureItem TemperatureHeaterA { get; set; }

    public TemperatureItem TemperatureHeaterB { get; set; }

    public TemperatureItem TemperatureHeaterHose { get; set; }

    public PressureItem PressurePumpA { get; set; }

    public PressureItem PressurePumpB { get; set; }

    public TemperatureItem TemperatureHeaterASetpoint { get; set; }

    public TemperatureItem TemperatureHeaterBSetpoint { get; set; }

    public TemperatureItem TemperatureHeaterHoseSetpoint { get; set; }

    public PressureItem PressurePumpSetpoint { get; set; }

    public BoolItem StateHeaterA { get; set; }

    public BoolItem StateHeaterB { get; set; }

    public BoolItem StateHeaterHose { get; set; }

    public BoolItem StateSystemPower { get; set; }

    /// <summary>
    /// Unit selections for pressure, volume and temperature are held as their own items alongside
    /// the readings.
    /// </summary>
    public UnitsItem UnitsPressure { get; set; }

    public UnitsItem UnitsVolume { get; set; }

    public UnitsItem UnitsTemperature { get; set; }

    public PressureItem PressurePumpMax { get; set; }

    public TemperatureItem TemperatureHeaterABMax { get; set; }

    public TemperatureItem TemperatureHeaterHoseMax { get; set; }

    public PumpControlMode ControlModePump { get; set; }

    public BoolItem StatePump { get; set; }

    public BoolItem ActiveEvent { get; set; }

    public CounterItem CyclesPumpResettable { get; set; }

    public CounterItem CyclesPumpLifetime { get; set; }

    public BoolItem CommandCyclesPumpResettable { get; set; }

    public BoolItem CommandKeyInformationAccessReset { get; set; }

    public CounterItem RatioVolumeAveraged { get; set; }

    public BoolItem EnableFlowmeters { get; set; }

    public CounterItem LevelTankA { get; set; }

    public CounterItem LevelTankB { get; set; }

    public StringItem StringSystemName { get; set; }

    public StringItem SystemType { get; set; }

    public StringItem StringSystemPartNumber { get; set; }

    public StringItem StringSystemSerialNumber { get; set; }

    public StringItem StringHelpGalbenixProductPage { get; set; }

    public CurrentItem CurrentHeaterHose { get; set; }

    public CurrentItem CurrentHoseSetpoint { get; set; }

    public PressureItem PressurePumpInletA { get; set; }

    public PressureItem PressurePumpInletB { get; set; }

    public TemperatureItem TemperaturePumpInletA { get; set; }

    public TemperatureItem TemperaturePumpInletB { get; set; }

    public BoolItem EnableAutoPressureBalance { get; set; }

    public TemperatureItem TemperatureAdjustmentAutoPressureBalance { get; set; }

    public HeaterHoseControlMode ControlModeHeaterHose { get; set; }

    public CounterItem PumpJogLevelSetpoint { get; set; }

    public VolumeItem VolumePumpA { get; set; }

    public VolumeItem VolumePumpB { get; set; }

    public VolumeItem MaterialAmountA { get; set; }

    public VolumeItem MaterialAmountB { get; set; }

    public SetpointDescriptor CurrentCommand { get; set; }

    public List<ReactorEventModel> Events { get; set; }

    /// <summary>
    /// The explicit name is needed because the JSON key is upper case with underscores and would
    /// not match the property name by default.
    /// </summary>
    [JsonProperty("PROTECTED_LAST_MESSAGE_RECEIVED_TIMESTAMP")]
    public CounterItem ProtectedLastMessageReceivedTimestamp { get; set; }

    public TemperatureItem TemperatureHeaterHoseA { get; set; }

    public TemperatureItem TemperatureHeaterHoseB { get; set; }

    public SystemFamilyItem SystemFamily { get; set; }

    /// <summary>
    /// The parameterless constructor leaves properties at their defaults, so a deserializer can
    /// create the object and fill only the keys present.
    /// </summary>
    public MachineData()
    {
    }

    /// <summary>
    /// Is protection object is tagget as empty.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if [is empty]; otherwise, <c>false</c>.
    /// </returns>
    public bool IsEmpty()
    {
      // Both StringSystemName and SystemType must be set, since their Value is read directly; a
      // snapshot counts as empty only when both strings are null or empty, e.g. name "" and type
      // null gives true, while name "X" gives false.
      return string.IsNullOrEmpty(StringSystemName.Value) && string.IsNullOrEmpty(SystemType.Value);
    }
  }
}

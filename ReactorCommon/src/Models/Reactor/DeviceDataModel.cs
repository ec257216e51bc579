/*
 * Holds one device's state as a flat set of settable properties: identity, pump and power flags,
 * unit choices, pressure, temperature and volume readings, tanks, hose and alerts. CycleCount is
 * the only property that raises PropertyChanged, so listeners see changes to it alone. The
 * constructor fills the read-only CurrentCommand, and IsEmpty tests whether the core identity and
 * hardware parts were ever assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Realms;
using Reactor.Common.Enums;
using Reactor.Common.Models.Alerts;

namespace Reactor.Common.Models.Reactor
{
    public class DeviceDataModel : INotifyPropertyChanged
    {
        #region Basic properties
        public string SystemType { get; set; }
        public string SystemName { get; set; }
        public ReactorSystemFamily SystemFamily { get; set; }
        public string ReactorPartNumber { get; set; }
        public string SystemSerialNumber { get; set; }
        public string HelpGalbenixProductPage { get; set; }
        public PumpControlMode PumpControlMode { get; set; }
        public bool PumpControlState { get; set; }
        public bool SystemPowerState { get; set; }
        public bool ActiveEvent { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Backing field that lets the CycleCount setter raise a notification after storing the
        /// value.
        /// </summary>
        private double _cycleCount;
        public double CycleCount {
            get => _cycleCount;
            set
            {
                _cycleCount = value;
                // Fires on every assignment, even when the value is unchanged; the string must
                // match the property name for listeners to match it.
                OnPropertyChanged("CycleCount");
            }
        }

        public CounterItem RatioVolumeAveraged { get; set; }
        public bool EnableFlowMeters { get; set; }

        /// <summary>
        /// This flag will indicate if the user can reset the device counter using a command
        /// </summary>
        public bool CommandCyclesPumpResettable { get; set; }

        /// <summary>
        /// This flag will indicate if the user can reset the key information access using a command
        /// </summary>
        public bool CommandKeyInformationAccessReset { get; set; }

        public VolumeItem MaterialUsage { get; set; }
        public PressureItem ReactorMinPressure { get; set; }
        public PressureItem MaxSystemPressure { get; set; }
        public TemperatureItem ReactorMinTemperature { get; set; }
        public TemperatureItem MaxHeaterABTemperature { get; set; }
        public TemperatureItem MaxHoseTemperature { get; set; }
        public PressureUnit UnitsPressure { get; set; }
        public VolumeUnit UnitsVolume { get; set; }
        public CounterUnit UnitsCounter { get; set; }
        public TemperatureUnit UnitsTemperature { get; set; }
        public Tank TankA { get; set; }
        public Tank TankB { get; set; }
        public Hose Hose { get; set; }
        public bool IsHydraulic { get; set; }
        public bool EnableAutoPressureBalance { get; set; }
        /// <summary>
        /// Nothing here creates this list, so it stays null until a caller assigns one.
        /// </summary>
        public List<AlertModel> Alerts { get; set; }

        //Descriptors with command properties
        public SetpointDescriptor CurrentCommand { get; }
        public double CyclesPumpLifetime { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the CycleCount setter calls this; every other property changes silently.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the call is skipped, so raising is a
            // no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Constructor
        public DeviceDataModel()
        {
            // CurrentCommand has no setter, so this is the only place it is assigned, and every
            // instance starts with a non-null descriptor.
            CurrentCommand = new SetpointDescriptor();
        }

        #endregion

        #region Helper Methods

        public bool IsEmpty()
        {
            // Any single filled part makes this false: a SystemType of "X" with Hose, TankA and
            // TankB all null still returns false.
            return string.IsNullOrEmpty(SystemType) && Hose == null && TankA == null && TankB == null;
        }

        #endregion

        #region Common properties for all Reactor PC models

        //Pressure Items
        public PressureItem PressurePumpInletA { get; set; }
        /// <summary>
        /// Like the other plain auto-properties, these raise no change notification.
        /// </summary>
        public PressureItem PressurePumpInletB { get; set; }

        //Temperature Items
        public TemperatureItem TemperaturePumpInletA { get; set; }
        public TemperatureItem TemperaturePumpInletB { get; set; }

        #endregion
    }
}

/*
 * Stores one device's settings and readings as a Realm object keyed by Id. It holds plain values,
 * links to nested Realm objects for pressures, temperatures, volume, tanks and hose, and enum
 * settings kept as private integers. The enum properties are marked [Ignored], so Realm does not
 * store them; their values live in the integer fields they cast to and from.
 */
using System;
using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
	public class DBDeviceData : RealmObject
	{
		/// <summary>
		/// Id is the primary key, so no two stored objects of this type can share an Id.
		/// </summary>
		[PrimaryKey]
		public string Id { get; set; }
		public string Model { get; set; }
		public string SystemName { get; set; }
		public double CycleCount { get; set; }
		public double RatioVolumeAveraged { get; set; }
		public bool EnableFlowMeters { get; set; }
		public bool CommandCyclesPumpResettable { get; set; }
		public string ReactorPartNumber { get; set; }
		public string SystemSerialNumber { get; set; }
		public string HelpGalbenixProductPage { get; set; }
        /// <summary>
        /// Backing integers for the enum properties below. Any integer casts without error, so a
        /// stored number with no matching member reads back as an unnamed enum value.
        /// </summary>
        private int _pumpControlMode { get; set; }
        private int _unitsPressure { get; set; }
        private int _unitsVolume { get; set; }
        private int _unitsCounter { get; set; }
        private int _unitsTemperature { get; set; }
        private int _systemFamily { get; set; }


        /// <summary>
        /// The getter casts the stored integer to PressureUnit and the setter stores the enum's
        /// underlying number: setting a member whose value is 2 writes 2 to _unitsPressure.
        /// </summary>
        [Ignored]
        public PressureUnit UnitsPressure
        {
            get => ((PressureUnit)_unitsPressure);
            set { _unitsPressure = (Int32)value; }
        }

        [Ignored]
        public VolumeUnit UnitsVolume
        {
            get => ((VolumeUnit)_unitsVolume);
            set { _unitsVolume = (Int32)value; }
        }

        [Ignored]
        public CounterUnit UnitsCounter
        {
            get => ((CounterUnit)_unitsCounter);
            set { _unitsCounter = (Int32)value; }
        }

        [Ignored]
        public TemperatureUnit UnitsTemperature
        {
            get => ((TemperatureUnit)_unitsTemperature);
            set { _unitsTemperature = (Int32)value; }
        }

        [Ignored]
        public PumpMode PumpControlMode
        {
            get => ((PumpMode)_pumpControlMode);
            set { _pumpControlMode = (Int32)value; }
        }

        [Ignored]
        public ReactorSystemFamily SystemFamily
        {
            get => ((ReactorSystemFamily)_systemFamily);
            set { _systemFamily = (Int32)value; }
        }
        public bool SystemPowerState { get; set; }
		public bool PumpControlState { get; set; }
		public bool ActiveEvent { get; set; }
		/// <summary>
		/// Links to other Realm objects rather than copied values; each stays null until assigned.
		/// </summary>
		public DBVolumeItem MaterialUsage { get; set; }
		public DBPressureItem MaxSystemPressure { get; set; }
		public DBTemperatureItem MaxHoseTemperature { get; set; }
		public DBTemperatureItem MaxHeaterABTemperature { get; set; }
		public DBTank TankA { get; set; }
		public DBTank TankB { get; set; }
		public DBHose Hose { get; set; }
		public double CyclesPumpLifetime { get; set; }
		public DBPressureItem PressurePumpInletA { get; set; }
		public DBPressureItem PressurePumpInletB { get; set; }
		public DBTemperatureItem TemperaturePumpInletA { get; set; }
		public DBTemperatureItem TemperaturePumpInletB { get; set; }
		public bool EnableAutoPressureBalance { get; set; }
		/// <summary>
		/// Temperature items for the A and B sides, used alongside the EnableAutoPressureBalance
		/// flag.
		/// </summary>
		public DBTemperatureItem TemperatureAdjustmenLimitAutoPressureBalanceA { get; set; }
		public DBTemperatureItem TemperatureAdjustmenLimitAutoPressureBalanceB { get; set; }
	}
}

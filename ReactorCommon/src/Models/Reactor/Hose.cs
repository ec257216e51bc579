/*
 * Holds a hose's readings and chooses which ones to show from the heater control mode. All three
 * display getters switch on ControlModeHeaterHose. Resistance and Temperature read the temperature
 * items, Current reads the current items, and any other mode throws NotSupportedException. The
 * constructor fills each reading with a zero-valued or placeholder item, so the getters can
 * dereference the items without null checks.
 */
using System;
using System.Globalization;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.Models.Reactor
{
	public class Hose
	{
		public PressureItem Pressure { get; set; }
		public TemperatureItem Temperature { get; set; }
		public TemperatureItem SetpointTemperature { get; set; }
		public bool IsHeated { get; set; }
		public CurrentItem CurrentHeaterHose { get; set; }
		public CurrentItem CurrentHoseSetpoint { get; set; }
		public TemperatureItem TemperatureHeaterHoseA { get; set; }
		public TemperatureItem TemperatureHeaterHoseB { get; set; }
		public HoseControlMode ControlModeHeaterHose { get; set; }

		/// <summary>
		/// Formats with the invariant culture, so 21.5 gives "21.5". When ValueExists is false
		/// because StringValue is set, that text is returned as is.
		/// </summary>
		public string ActualValueDisplay
		{
			get
			{
				switch (ControlModeHeaterHose)
				{
					case HoseControlMode.Resistance:
					case HoseControlMode.Temperature:
						return Temperature.ValueExists
							? Temperature.Value.ToString(CultureInfo.InvariantCulture)
							: Temperature.StringValue;
					case HoseControlMode.Current:
						return CurrentHeaterHose.ValueExists
							? CurrentHeaterHose.Value.ToString(CultureInfo.InvariantCulture)
							: CurrentHeaterHose.StringValue;
					default:
						throw new NotSupportedException();
				}
			}
		}

		public string SetpointValueDisplay
		{
			get
			{
				switch (ControlModeHeaterHose)
				{
					case HoseControlMode.Resistance:
					case HoseControlMode.Temperature:
						return SetpointTemperature.ValueExists
							? SetpointTemperature.Value.ToString(CultureInfo.InvariantCulture)
							: SetpointTemperature.StringValue;
					case HoseControlMode.Current:
						return CurrentHoseSetpoint.ValueExists
							? CurrentHoseSetpoint.Value.ToString(CultureInfo.InvariantCulture)
							: CurrentHoseSetpoint.StringValue;
					default:
						throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Returns the unit even when the reading has no numeric value, unlike
		/// PressureItem.DisplayUnits, which returns an empty string in that case.
		/// </summary>
		public string ActualUnit
		{
			get
			{
				switch (ControlModeHeaterHose)
				{
					case HoseControlMode.Resistance:
					case HoseControlMode.Temperature:
						return Temperature.Units.ToLocalizedString();
					case HoseControlMode.Current:
						return CurrentHeaterHose.Units.ToLocalizedString();
					default:
						throw new NotSupportedException();
				}
			}
		}

		public bool IsHydraulic { get; set; }

		public Hose()
		{
			IsHeated = true;

			Pressure = new PressureItem(0);
			Temperature = new TemperatureItem(0);
			SetpointTemperature = new TemperatureItem(0);
			CurrentHeaterHose = new CurrentItem(0);
			CurrentHoseSetpoint = new CurrentItem(0);

			// The A and B heater temperatures start as placeholders whose StringValue is set, so
			// their ValueExists stays false until real items are assigned.
			TemperatureHeaterHoseA = new EmptyTemperatureItem();
			TemperatureHeaterHoseB = new EmptyTemperatureItem();
		}
	}
}

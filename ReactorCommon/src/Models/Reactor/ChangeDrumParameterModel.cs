/*
 * Extends the setpoint parameters with inlet temperature and pressure readings and with pressure,
 * temperature and volume unit choices.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class ChangeDrumParameterModel : SetPointParameterModel
	{
		public double InletTemperature { get; set; }
		public double InletPressure { get; set; }
		public PressureUnit PressureUnit { get; set; }
		public TemperatureUnit TemperatureUnit { get; set; }
		public VolumeUnit VolumeUnit { get; set; }
	}
}

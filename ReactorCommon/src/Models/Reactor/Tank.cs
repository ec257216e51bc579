/*
 * A tank's readings: pressure, temperatures, level, capacity, pump volume and material amount. The
 * constructor gives each reading a zero-valued item, so none is null on a new tank. IsHeated stays
 * false, unlike Hose, which sets it to true.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class Tank
	{
		public PressureItem Pressure { get; set; }
		public TemperatureItem Temperature { get; set; }
		public TemperatureItem SetpointTemperature { get; set; }
		public CounterItem Level { get; set; }
		public VolumeItem Capacity { get; set; }
		public bool IsHeated { get; set; }
		public VolumeItem VolumePump { get; set; }
		public VolumeItem MaterialAmount { get; set; }
		public TemperatureItem TemperatureAdjustmentAutoPressureBalance { get; set; }

		public Tank()
		{
			Pressure = new PressureItem(0);
			Temperature = new TemperatureItem(0);
			SetpointTemperature = new TemperatureItem(0);
			Level = new CounterItem(0);
			Capacity = new VolumeItem(0);
			VolumePump = new VolumeItem(0);
			MaterialAmount = new VolumeItem(0);
			TemperatureAdjustmentAutoPressureBalance = new TemperatureItem(0);
		}
	}
}

/*
 * A volume and its unit. Unlike the pressure and temperature items, the value is not nullable and
 * there is no text form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class VolumeItem
	{
		[JsonProperty("value")]
		public double Value { get; set; }

		[JsonProperty("units")]
		[JsonConverter(typeof(StringEnumConverter))]
		public VolumeUnit Units { get; set; }

		public VolumeItem()
		{

		}

		public VolumeItem(double value)
		{
			Value = value;
		}

		public VolumeItem(double value, VolumeUnit volumeUnit)
		{
			Value = value;
			Units = volumeUnit;
		}

		/// <summary>
		/// Clamps the value to the range. With min 0 and max 10, 12 becomes 10 and -3 becomes 0.
		/// </summary>
		public VolumeItem(double value, VolumeUnit volumeUnit, double max, double min)
		{
			Value = value > max
				? max
				: value < min
					? min
					: value;
			Units = volumeUnit;
		}

	}
}

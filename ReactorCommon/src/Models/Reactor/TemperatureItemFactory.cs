/*
 * Normalizes an incoming temperature item. A null or unitless item becomes a placeholder, and so
 * does any reading above the outlet limit once converted to degrees C. A reading with a numeric
 * value is copied into a new item.
 */
using Reactor.Common.Enums;
using Reactor.Common.Converters;

namespace Reactor.Common.Models.Reactor
{
	public static class TemperatureItemFactory
	{
		private const float MAX_OUTLET_TEMP_VALUE_C = 127;

		public static TemperatureItem Create(this TemperatureItem temperatureItem)
		{
			if(temperatureItem == null || temperatureItem.Units == TemperatureUnit.None)
			{
				return new EmptyTemperatureItem();
			}

			// Converted without rounding. A reading of exactly 127 °C passes, while 127.1 °C is
			// replaced by a placeholder.
			if(UnitConverter.ConvertFromDeviceTemperature(temperatureItem, TemperatureUnit.DegC, false) > MAX_OUTLET_TEMP_VALUE_C)
			{
				temperatureItem = new EmptyTemperatureItem();
			}

			// The copy keeps value, units and StringValue but not LastUpdate. Placeholders are
			// returned as they are.
			return temperatureItem.ValueExists ?
				new TemperatureItem(temperatureItem.Value, temperatureItem.Units)
				{
					StringValue = temperatureItem.StringValue
				}
				: temperatureItem;
		}
	}
}

/*
 * Temperature counterpart of PressureItem, with the same JSON mapping: a nullable value and unit,
 * optional text, and a last-update span. It adds a constructor that takes text alone, which makes
 * ValueExists false. Its conversion extension behaves differently when there is no numeric value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using System;

namespace Reactor.Common.Models.Reactor
{
	public class TemperatureItem
	{
		[JsonProperty("value")]
		public double? JsonValue { get; set; }

		[JsonIgnore]
		public double Value 
		{ 
			get 
			{
				return JsonValue.GetValueOrDefault();
			}
			set
			{
				JsonValue = value;
			}
		}

		[JsonProperty("value_string")]
		public string StringValue { get; set; }

		/// <summary>
		/// True only when StringValue is null or empty, so any text marks the reading as having no
		/// numeric value.
		/// </summary>
		[JsonIgnore]
		public bool ValueExists => string.IsNullOrEmpty(StringValue);

		[JsonProperty("units")]
		[JsonConverter(typeof(StringEnumConverter))]
		public TemperatureUnit? JsonUnits { get; set; }

		[JsonIgnore]
		public TemperatureUnit Units
		{
			get
			{
				return JsonUnits.GetValueOrDefault();
			}
			set
			{
				JsonUnits = value;
			}
		}

		[JsonProperty("last update")]
		public TimeSpan LastUpdate { get; set; }

		public TemperatureItem()
		{

		}
		public TemperatureItem(double value)
		{
			Value = value;
		}

		public TemperatureItem(string stringValue)
		{
			StringValue = stringValue;
		}

		public TemperatureItem(double value, TemperatureUnit temperatureUnit)
		{
			Value = value;
			Units = temperatureUnit;
		}

	}
    
    public class EmptyTemperatureItem : TemperatureItem
    {
        public EmptyTemperatureItem() : base()
        {
			StringValue = "---";
		}
	}

	public static class TemperatureItemExtension
	{
        /// <summary>
        /// With a numeric value, returns a new item converted to the target unit, passing withRound
        /// through to GetValue.
        /// </summary>
        public static TemperatureItem GetWithConvertedUnits(this TemperatureItem item, TemperatureUnit unit, bool withRound = true)
        {
			if (item.ValueExists)
			{
				return new TemperatureItem(item.GetValue(unit, withRound), unit);
			}

			// Without a numeric value, this changes the unit on the passed item itself and returns
			// that same instance, so the caller's object now carries the target unit.
			item.Units = unit;
			return item;
		}
	}
}

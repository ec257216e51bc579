/*
 * A pressure reading as it arrives in JSON: a nullable value, a nullable unit, an optional text
 * value and a last-update span. The non-nullable wrappers turn a missing value or unit into 0 or
 * the enum default. When StringValue is set, the reading counts as having no numeric value, and
 * the display properties and the unit conversion fall back to that text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Reactor.Common.Models.Reactor
{
	public class PressureItem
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
		/// True when StringValue is null or empty. EmptyPressureItem sets StringValue, which makes
		/// this false.
		/// </summary>
		[JsonIgnore]
		public bool ValueExists => string.IsNullOrEmpty(StringValue);

		[JsonProperty("units")]
		[JsonConverter(typeof(StringEnumConverter))]
		public PressureUnit? JsonUnits { get; set; }

		[JsonIgnore]
		public PressureUnit Units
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

		/// <summary>
		/// A reading of 3.5 shows as "3.5" with its localized unit. A reading that carries text
		/// shows that text, with an empty unit.
		/// </summary>
		[JsonIgnore]
		public string DisplayValue => ValueExists ? Value.ToString(CultureInfo.InvariantCulture) : StringValue;

		[JsonIgnore]
		public string DisplayUnits => ValueExists ? Units.ToLocalizedString() : "";

		public PressureItem()
		{

		}

		public PressureItem(double value)
		{
			Value = value;
		}

		public PressureItem(double value, PressureUnit pressureUnit)
		{
			Value = value;
			Units = pressureUnit;
		}
	}

	public class EmptyPressureItem : PressureItem
	{
		public EmptyPressureItem() : base()
		{
			StringValue = "---";
		}
	}

	public static class PressureItemExtension
	{
		/// <summary>
		/// With a numeric value, builds a new item holding the converted number and the target
		/// unit. Without one, it returns the same instance unchanged, keeping its text and its
		/// original unit.
		/// </summary>
		public static PressureItem GetWithConvertedUnits(this PressureItem item, PressureUnit unit, bool withRound = true)
		{
			double convertedValue = item.ValueExists ? item.GetValue(unit, withRound) : default;

			return item.ValueExists ? new PressureItem(convertedValue, unit) : item;
		}
	}
}

/*
 * Wraps a unit in a JSON object whose value field is the enum member's name as a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class UnitsItem
	{
		[JsonProperty("value")]
		[JsonConverter(typeof(StringEnumConverter))]
		public Unit Value { get; set; }

		public UnitsItem()
		{

		}

		public UnitsItem(Unit value)
		{
			Value = value;
		}

	}
}

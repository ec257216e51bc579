/*
 * Wraps a pump mode in a JSON object whose value field is written and read as the enum member's
 * name rather than its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class PumpControlMode
	{
		[JsonProperty("value")]
		[JsonConverter(typeof(StringEnumConverter))]
		public PumpMode Value { get; set; }

		public PumpControlMode()
		{

		}

		public PumpControlMode(PumpMode value)
		{
			Value = value;
		}

	}
}

/*
 * Wraps a reactor system family in a JSON object whose value field holds the enum member's name as
 * a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class SystemFamilyItem
	{
		[JsonProperty("value")]
		[JsonConverter(typeof(StringEnumConverter))]
		public ReactorSystemFamily Value { get; set; }

		public SystemFamilyItem()
		{

		}

		public SystemFamilyItem(ReactorSystemFamily systemFamily)
		{
			Value = systemFamily;
		}

	}
}

/*
 * Wraps a string in a JSON object under the value key.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Reactor
{
	public class StringItem
	{
		[JsonProperty("value")]
		public string Value { get; set; }

		public StringItem()
		{

		}

		public StringItem(string value)
		{
			Value = value;
		}

	}
}

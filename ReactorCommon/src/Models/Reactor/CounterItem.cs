/*
 * Wraps a counter reading for JSON, with a numeric value under "value" and a text form under
 * "value_string"; the one-argument constructor leaves StringValue null.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Reactor
{
    public class CounterItem
    {
        [JsonProperty("value")]
        public double Value { get; set; }
        [JsonProperty("value_string")]
        public string StringValue { get; set; }

        [JsonIgnore]
        public bool ValueExists { get { return string.IsNullOrEmpty(StringValue); } }

        public CounterItem()
        {
        }

        public CounterItem(double value)
        {
            Value = value;
        }
    }
}

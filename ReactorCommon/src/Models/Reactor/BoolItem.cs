/*
 * Wraps a single boolean so that it serializes as a JSON object with one "value" key.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Reactor
{
    public class BoolItem
    {
        [JsonProperty("value")]
        public bool Value { get; set; }

        public BoolItem()
        {
        }

        public BoolItem(bool value)
        {
            Value = value;
        }
    }
}

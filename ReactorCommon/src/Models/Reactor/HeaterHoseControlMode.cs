/*
 * Wraps a hose control mode under the JSON key "value"; StringEnumConverter writes and reads it as
 * the enum member's name instead of its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
    public class HeaterHoseControlMode
    {
        [JsonProperty("value")]
        [JsonConverter(typeof(StringEnumConverter))]
        public HoseControlMode Value { get; set; }

        public HeaterHoseControlMode()
        {
        }

        public HeaterHoseControlMode(HoseControlMode value)
        {
            Value = value;
        }
    }
}

/*
 * Wraps a current reading for JSON as a value, a unit, an age and a text form; each constructor
 * overload fills more of these and leaves the rest at their defaults.
 */
using System;
using Newtonsoft.Json;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
    public class CurrentItem
    {
        [JsonProperty("value")]
        public double Value { get; set; }

        [JsonProperty("units")]
        public CurrentUnit Units { get; set; }

        /// <summary>
        /// The JSON key contains a space and must match the payload exactly; Json.NET reads its
        /// value into a TimeSpan.
        /// </summary>
        [JsonProperty("last update")]
        public TimeSpan LastUpdate { get; set; }

        [JsonProperty("value_string")]
        public string StringValue { get; set; }

        [JsonIgnore]
        public bool ValueExists { get { return string.IsNullOrEmpty(StringValue); } }

        public CurrentItem()
        {
        }

        public CurrentItem(double value)
        {
            Value = value;
        }

        public CurrentItem(double value, CurrentUnit currentUnit, string stringValue)
        {
            Value = value;
            Units = currentUnit;
            StringValue = stringValue;
        }

        public CurrentItem(double value, CurrentUnit currentUnit)
        {
            Value = value;
            Units = currentUnit;
        }
    }
}

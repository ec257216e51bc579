/*
 * Pairs a numeric time value with its unit, which is serialized by enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Api
{
  public class ValueUnitsTimeModel
  {
    [JsonProperty("units")]
    [JsonConverter(typeof(StringEnumConverter))]
    public UnitTime Units { get; set; }

    [JsonProperty("value")]
    public double Value { get; set; }
  }
}

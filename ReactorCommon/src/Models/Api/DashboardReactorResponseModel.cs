/*
 * Carries one dashboard entry per machine to and from JSON, with JSON keys spelled exactly like
 * the property names; nested models hold the timed and volume values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Models.Api
{
    /// <summary>
    /// Model for returning gun name, imei and type.
    /// </summary>
    public class DashboardReactorResponseModel
    {
        [JsonProperty("ValidIMEI")]
        public bool ValidIMEI { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("SystemType")]
        public string SystemType { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads this enum by its member name rather than its
        /// number, so renaming a member changes the JSON.
        /// </summary>
        [JsonProperty("CurrentStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReactorCurrentStatus CurrentStatus { get; set; }

        [JsonProperty("DailyPowerOnTime")]
        public ValueUnitsTimeModel DailyPowerOnTime { get; set; }

        [JsonProperty("ActualSprayTime")]
        public ValueUnitsTimeModel ActualSprayTime { get; set; }

        /// <summary>
        /// Usage is a VolumeItem, while UnitsVolume sits beside it as a separate value.
        /// </summary>
        [JsonProperty("DailyMaterialUsage")]
        public VolumeItem DailyMaterialUsage { get; set; }

        [JsonProperty("UnitsVolume")]
        public UnitsItem UnitsVolume { get; set; }

        [JsonProperty("SystemFamily")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReactorSystemFamily SystemFamily { get; set; }

        [JsonProperty("DailyStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReactorDailyStatus DailyStatus { get; set; }
    }
}

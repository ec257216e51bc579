/*
 * Builds the JSON body for completing a yield calculation by copying measurements from a
 * YieldCalculationModel and letting the caller add client, language and offset.
 */
using Newtonsoft.Json;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Models.Api
{
    public class YieldCalculationCompletingRequestModel
    {
        /// <summary>
        /// Only six fields are copied; ClientId and Lang stay null and UtcOffsetMinutes stays 0
        /// until the caller assigns them, and a null model throws here.
        /// </summary>
        public YieldCalculationCompletingRequestModel(YieldCalculationModel model)
        {
            this.IMEI = model.IMEI;
            this.Cycles = model.Cycles;
            this.Height = model.Height;
            this.Width = model.Width;
            this.AverageThickness = model.AverageThickness;
            this.MaterialYield = model.MaterialYield;
        }

        [JsonProperty("imei")]
        public string IMEI { get; set; }
        [JsonProperty("clientID")]
        public string ClientId { get; set; }
        [JsonProperty("lang")]
        public string Lang { get; set; }
        [JsonProperty("utcOffsetMinutes")]
        public int UtcOffsetMinutes { get; set; }
        [JsonProperty("cycles")]
        public long Cycles { get; set; }
        [JsonProperty("height")]
        public float Height { get; set; }
        [JsonProperty("width")]
        public float Width { get; set; }
        [JsonProperty("averageThickness")]
        public float AverageThickness { get; set; }
        [JsonProperty("materialYield")]
        public float MaterialYield { get; set; }
    }
}

using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Filter
{
    /// <summary>
    /// One condition of a filter: which condition it is and the values it matches.
    /// </summary>
    public class FilterConditionResponseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("filterId")]
        public string FilterId { get; set; }

        [JsonProperty("conditionId")]
        public string ConditionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public FilterConditionValueResponseModel Value { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Filter
{
    /// <summary>
    /// The value of a filter condition: its type and the accepted values.
    /// </summary>
    public class FilterConditionValueResponseModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("values")]
        public List<string> Values { get; set; }
    }
}

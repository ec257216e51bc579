using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Filter
{
    /// <summary>
    /// A saved reactor filter of the user; Default marks the one applied to the dashboard.
    /// </summary>
    public class FilterResponseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("default")]
        public bool Default { get; set; }

        [JsonProperty("conditions")]
        public IEnumerable<FilterConditionResponseModel> Conditions { get; set; }
    }
}

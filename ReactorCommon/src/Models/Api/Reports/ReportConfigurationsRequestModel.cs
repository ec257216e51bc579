using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// Asks for the report definitions; keys as in DashboardRequestModel, one "imei:key" token
    /// per reactor.
    /// </summary>
    public class ReportConfigurationsRequestModel
    {
        [JsonProperty("TOKENS")]
        public List<string> Tokens { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("utcOffsetMinutes")]
        public int UtcOffsetMinutes { get; set; }
    }
}

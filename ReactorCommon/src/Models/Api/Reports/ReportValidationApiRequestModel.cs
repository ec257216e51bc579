using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// The filled report form, keyed by field ItemID, for validation or file creation.
    /// </summary>
    public class ReportValidationApiRequestModel
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("utcOffsetMinutes")]
        public int UtcOffsetMinutes { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// One report kind and the fields of its form.
    /// </summary>
    public class ReportApi
    {
        [JsonProperty("reportID")]
        public string ReportID { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("items")]
        public IEnumerable<ReportConfigurationApi> Items { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// The report definitions for the requested reactors, with the reactors they may cover.
    /// </summary>
    public class ReportsApi
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("possibleReactors")]
        public IEnumerable<PossibleReactorApi> PossibleReactors { get; set; }

        [JsonProperty("reports")]
        public IEnumerable<ReportApi> Reports { get; set; }
    }
}

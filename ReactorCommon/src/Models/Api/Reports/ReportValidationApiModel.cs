using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// Validation answer; FileName is the name to create the report file under.
    /// </summary>
    public class ReportValidationApiModel
    {
        [JsonProperty("valid")]
        public bool Valid { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Structured report error from the server; ItemID names the report field at fault.
    /// </summary>
    public class ApiResonseCustomError
    {
        [JsonProperty("errorType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CustomErrorType ErrorType { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("itemID")]
        public string ItemID { get; set; }
    }
}

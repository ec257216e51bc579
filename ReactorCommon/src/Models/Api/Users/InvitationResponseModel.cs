using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// One company invitation; only its status is read.
    /// </summary>
    public class InvitationResponseModel
    {
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InvitationStatus Status { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// The company invitations of a user under the key "content".
    /// </summary>
    public class InvitationInfoResponseModel
    {
        [JsonProperty("content")]
        public IEnumerable<InvitationResponseModel> Content { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// The user's company profiles under the key "content".
    /// </summary>
    public class ContentCompanyProfilesRequestModel
    {
        [JsonProperty("content")]
        public IEnumerable<CompanyProfileRequestModel> Content { get; set; }
    }
}

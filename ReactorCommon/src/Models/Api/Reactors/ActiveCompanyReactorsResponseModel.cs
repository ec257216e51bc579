using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reactors
{
    /// <summary>
    /// One page of the active company's reactors under the key "content".
    /// </summary>
    public class ActiveCompanyReactorsResponseModel
    {
        [JsonProperty("content")]
        public IEnumerable<ReactorDetailsResponseModel> Content { get; set; }
    }
}

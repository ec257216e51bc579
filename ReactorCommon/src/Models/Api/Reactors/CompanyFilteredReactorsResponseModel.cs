using System.Collections.Generic;
using Newtonsoft.Json;
using Reactor.Common.Models.Api.Filter;

namespace Reactor.Common.Models.Api.Reactors
{
    /// <summary>
    /// Dashboard reactors after the user's default filter, with that filter; an empty filter Id
    /// means no default filter.
    /// </summary>
    public class CompanyFilteredReactorsResponseModel
    {
        [JsonProperty("reactors")]
        public IEnumerable<ReactorDetailsResponseModel> Reactors { get; set; }

        [JsonProperty("defaultFilter")]
        public FilterResponseModel DefaultFilter { get; set; }
    }
}

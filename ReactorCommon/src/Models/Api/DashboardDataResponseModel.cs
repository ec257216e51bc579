/*
 * Wraps the "imeis" JSON object, mapping each of its string keys to one dashboard entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Reactor.Common.Models.Api
{
    public class DashboardDataResponseModel
    {
        [JsonProperty("imeis")]
        public Dictionary<string, DashboardReactorResponseModel> Imeis { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reactors
{
    /// <summary>
    /// Extra IMEIs to include in a company reactor search; null sends no extras.
    /// </summary>
    public class PayloadRequestModel
    {
        [JsonProperty("imeis")]
        public List<string> Imeis { get; set; }
    }
}

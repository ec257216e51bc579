using Newtonsoft.Json;
using System.Collections.Generic;

namespace Reactor.Common.Models.Api
{
    /// <summary>
    /// Dashboard request; the IMEIs are sent under the upper-case key "TOKENS".
    /// </summary>
    public class DashboardRequestModel
    {
        /// <summary>
        /// Gets or sets the IMEIs list for data request.
        /// </summary>
        /// <value>
        /// The IMEI list.
        /// </value>
        [JsonProperty("TOKENS")]
        public IList<string> Tokens { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        /// <summary>
        /// Lets the server align "daily" figures with the local day, for example -300 for UTC-5.
        /// </summary>
        [JsonProperty("utcOffsetMinutes")]
        public int UtcOffsetMinutes { get; set; }
    }
}

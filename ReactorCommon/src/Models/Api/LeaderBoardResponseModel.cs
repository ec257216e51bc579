using Newtonsoft.Json;
using System.Collections.Generic;

namespace Reactor.Common.Models.Api
{
    /// <summary>
    /// Named leaderboard; each entry is a row of string cells.
    /// </summary>
    public class LeaderBoardResponseModel
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the lb.
        /// </summary>
        /// <value>
        /// The lb.
        /// </value>
        [JsonProperty("entries")]
        public IList<IList<string>> Entries { get; set; }
    }
}

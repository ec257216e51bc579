// Stand-in for the Reactor cloud backend (not served here): a company and its saved filters.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// A company: id, name, status ("OPENED"/"CLOSED") and its dashboard filters as served.
    /// </summary>
    public class CompanyRecord
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Status { get; set; } = "OPENED";

        public List<JObject> Filters { get; set; } = new List<JObject>();
    }
}

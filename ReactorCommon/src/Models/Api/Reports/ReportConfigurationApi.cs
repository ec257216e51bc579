using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// One field of a report form as the server defines it. Min and Max are dates
    /// ("yyyy-MM-dd") or integers, depending on ItemType.
    /// </summary>
    public class ReportConfigurationApi
    {
        [JsonProperty("itemType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReportConfigurationType ItemType { get; set; }

        [JsonProperty("itemID")]
        public string ItemID { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("defaultValue")]
        public object DefaultValue { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        [JsonProperty("min")]
        public string Min { get; set; }

        [JsonProperty("max")]
        public string Max { get; set; }

        [JsonProperty("possibleValues")]
        public List<string> PossibleValues { get; set; }

        [JsonProperty("regularExpression")]
        public string RegularExpression { get; set; }

        [JsonProperty("validationMessage")]
        public string ValidationMessage { get; set; }
    }
}

/*
 * Types of report configuration items. EnumMember gives the string each one serializes as, which
 * matches its name.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum ReportConfigurationType
    {
        [EnumMember(Value = "Switch")]
        Switch,
        [EnumMember(Value = "SingleReactor")]
        SingleReactor,
        [EnumMember(Value = "MultiReactor")]
        MultiReactor,
        [EnumMember(Value = "MultiSelect")]
        MultiSelect,
        [EnumMember(Value = "SingleSelect")]
        SingleSelect,
        [EnumMember(Value = "Date")]
        Date,
        [EnumMember(Value = "Datetime")]
        Datetime,
        [EnumMember(Value = "Number")]
        Number,
        [EnumMember(Value = "Email")]
        Email,
        [EnumMember(Value = "Text")]
        Text,
        /// <summary>
        /// ReportType is the only member without an EnumMember value.
        /// </summary>
        ReportType
    }
}

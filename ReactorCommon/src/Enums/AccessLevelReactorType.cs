/*
 * Access levels for a reactor, with EnumMember attributes giving the serialized string for every
 * level except None.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum AccessLevelReactorType
    {
        None,
        [EnumMember(Value = "NO_ACCESS")]
        NoAccess,
        [EnumMember(Value = "READ_NO_REPORT")]
        ReadNoReport,
        [EnumMember(Value = "READ_REPORT")]
        ReadReport
    }
}

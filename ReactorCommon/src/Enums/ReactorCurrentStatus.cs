/*
 * Current status of a reactor; each label and serialized name equals its member name. With no None
 * member, the default value 0 is Spray.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum ReactorCurrentStatus
    {
        [LocalizedString("Spray", true)]
        [EnumMember(Value = "Spray")]
        Spray,
        [LocalizedString("On", true)]
        [EnumMember(Value = "On")]
        On,
        [LocalizedString("ConnectionLost", true)]
        [EnumMember(Value = "ConnectionLost")]
        ConnectionLost,
        [LocalizedString("KeyInvalid", true)]
        [EnumMember(Value = "KeyInvalid")]
        KeyInvalid,
    }
}

/*
 * Daily on/off status of a reactor; On is 0 and so is the default value.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum ReactorDailyStatus
    {
        [LocalizedString("On", true)]
        [EnumMember(Value = "On")]
        On,
        [LocalizedString("Off", true)]
        [EnumMember(Value = "Off")]
        Off
    }
}

/*
 * Time unit with a single member, Hour, which serializes as hour and has a short-form label key.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum UnitTime
    {
        [LocalizedString("Hour")]
        [EnumMember(Value = "hour")]
        [UnitShortFormLocalisedString("HourShortForm")]
        Hour
    }
}

/*
 * Hose control modes; the EnumMember names match the member names, and None is 0 without one.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum HoseControlMode
    {
        None = 0,
        [EnumMember(Value = "Temperature")]
        Temperature,
        [EnumMember(Value = "Current")]
        Current,
        [EnumMember(Value = "Resistance")]
        Resistance
    }
}

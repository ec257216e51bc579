/*
 * Counter units; Psi and Cycles carry localized labels and lowercase serialized names, while
 * Device carries neither attribute.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum CounterUnit
    {
        Device,
        [LocalizedString("Psi", true)]
        [EnumMember(Value = "psi")]
        Psi,
        [LocalizedString("Cycles", true)]
        [EnumMember(Value = "cycles")]
        Cycles,
    }
}

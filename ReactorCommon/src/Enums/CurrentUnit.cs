/*
 * Units for electrical current; only Amps has a display label and a serialized name.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum CurrentUnit
    {
        None,
        [LocalizedString("A", false)]
        [EnumMember(Value = "amps")]
        Amps,
    }
}

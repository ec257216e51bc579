/*
 * Names the two reactor families. Both share the short "Reactor" label, differ in their fuller
 * label, and serialize as lowercase strings such as reactor2.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum ReactorSystemFamily
    {
        [LocalizedString("Reactor", false)]
        [MultiFullLocalizedString("Reactor 2", false)]
        [EnumMember(Value = "reactor2")]
        Reactor2,

        [LocalizedString("Reactor", false)]
        [MultiFullLocalizedString("Reactor 3", false)]
        [EnumMember(Value = "reactor3")]
        Reactor3
    }
}

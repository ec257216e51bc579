/*
 * Pressure units used by UnitConverter for both device readings and display choice. None has no
 * attributes, and UnitConverter passes it through with ratio 1.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum PressureUnit
    {
        None,
        [LocalizedString("Bar", true)]
        [EnumMember(Value = "bar")]
        Bar,
        [LocalizedString("Psi", true)]
        [EnumMember(Value = "psi")]
        Psi,
        [LocalizedString("Mpa", true)]
        [EnumMember(Value = "mpa")]
        MPa,
    }
}

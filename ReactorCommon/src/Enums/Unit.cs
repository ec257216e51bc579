/*
 * Measurement units for pressure, volume, temperature and current, each serialized as a lowercase
 * string. Explicit values keep each member's number stable even if members are reordered.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum Unit
    {
        None = 0,

        [LocalizedString("Psi")]
        [EnumMember(Value = "psi")]
        Psi = 1,
        [LocalizedString("Bar")]
        [EnumMember(Value = "bar")]
        Bar = 2,
        [LocalizedString("Mpa")]
        [EnumMember(Value = "mpa")]
        MPa = 3,

        /// <summary>
        /// Liter and Gallon are the only members with a separate short-form key. Liter also uses
        /// that short key as its main label, while Gallon uses the full "Gallons" label.
        /// </summary>
        [LocalizedString("LiterShortForm")]
        [EnumMember(Value = "liter")]
        [UnitShortFormLocalisedString("LiterShortForm")]
        Liter = 4,
        [LocalizedString("Gallons")]
        [EnumMember(Value = "gallon")]
        [UnitShortFormLocalisedString("GallonShortForm")]
        Gallon = 5,
        [LocalizedString("cc", false)]
        [EnumMember(Value = "cc")]
        CC = 6,

        [LocalizedString("Celcius")]
        [EnumMember(Value = "degC")]
        DegC = 7,
        [LocalizedString("Farenheit")]
        [EnumMember(Value = "degF")]
        DegF = 8,

        [LocalizedString("amps", false)]
        [EnumMember(Value = "amps")]
        Amps = 9,
    }
}

/*
 * Volume units, each with a label, a serialized name and a fuller label. None is 0 and has no
 * attributes.
 */
using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum VolumeUnit
    {
        None,

        [LocalizedString("LiterShortForm")]
        [EnumMember(Value = "liter")]
        [MultiFullLocalizedString("Liters", false)]
        [UnitShortFormLocalisedString("LiterShortForm")]
        Liter,
        /// <summary>
        /// Gallon is the only member whose MultiFullLocalizedString flag is true. Unlike in Unit,
        /// Gallon here takes its short-form key as its main label.
        /// </summary>
        [LocalizedString("GallonShortForm")]
        [EnumMember(Value = "gallon")]
        [MultiFullLocalizedString("Gallons", true)]
        [UnitShortFormLocalisedString("GallonShortForm")]
        Gallon,
        [LocalizedString("cc", false)]
        [EnumMember(Value = "cc")]
        [MultiFullLocalizedString("cc", false)]
        CC
    }
}

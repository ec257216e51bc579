using Reactor.Common.Infrastructure.Attributes;
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    /// <summary>
    /// Temperature units serialized as degC, degF and their delta forms. A delta unit shares the
    /// label of its plain unit, so only the serialized value tells them apart.
    /// </summary>
    public enum TemperatureUnit
    {
        None,

        [LocalizedString("Celcius")]
        [EnumMember(Value = "degC")]
        DegC,
        [LocalizedString("Farenheit")]
        [EnumMember(Value = "degF")]
        DegF,

        [LocalizedString("Celcius")]
        [EnumMember(Value = "delta_degC")]
        Delta_DegC,
        [LocalizedString("Farenheit")]
        [EnumMember(Value = "delta_degF")]
        Delta_DegF
    }
}

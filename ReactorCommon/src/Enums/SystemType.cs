using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    /// <summary>
    /// Reactor models, each mapped to a family key: plain E models map to reactor-2, H models to
    /// reactor-2h, and models ending in i to reactor-2i. Several models share one key, so the key
    /// alone does not identify the model.
    /// </summary>
    public enum SystemType
    {
        [LocalizedString("reactor-2", false)]
        E30,
        [LocalizedString("reactor-2", false)]
        EXP2,
        [LocalizedString("reactor-2h", false)]
        H30,
        [LocalizedString("reactor-2h", false)]
        H40,
        [LocalizedString("reactor-2h", false)]
        H50,
        [LocalizedString("reactor-2h", false)]
        HXP2,
        [LocalizedString("reactor-2h", false)]
        HXP3,
        [LocalizedString("reactor-2i", false)]
        E30i,
        [LocalizedString("reactor-2i", false)]
        EXP2i
    }
}

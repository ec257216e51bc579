/*
 * Company actions, each with a lowercase key. Reactors and SetUpFilter share the key reactors.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Helpers
{
    public enum WebCompanyAction
    {
        [LocalizedString("info", false)]
        Info,
        [LocalizedString("reactors", false)]
        Reactors,
        [LocalizedString("reactors", false)]
        SetUpFilter
    }
}

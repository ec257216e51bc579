/*
 * Lists the menu entries, each tagged with the resource key of its display text. The key need not
 * match the member name, so Localize shows the "Map" text.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum ReactorMenuType
    {
        /// <summary>
        /// Shares the "GetControl" key with GetControl below, so both entries show the same label.
        /// </summary>
        [LocalizedString("GetControl")]
        Authorize,
        [LocalizedString("Assign")]
        Assign,
        [LocalizedString("Yield")]
        Yeild,
        [LocalizedString("Events")]
        Events,
        [LocalizedString("Reports")]
        Reports,
        [LocalizedString("Info")]
        Info,
        [LocalizedString("LeaderBoard")]
        LeaderBoard,
        [LocalizedString("GetControl")]
        GetControl,
        [LocalizedString("Map")]
        Localize,
        [LocalizedString("ContactGalbenix")]
        ContactGalbenix,
    }
}

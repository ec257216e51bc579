/*
 * Base for update steps that act on a Realm Migration; Version defaults to zero.
 */
using Realms;

namespace Reactor.Common.Services.DbUpdater
{
    public abstract class IUpdater
    {
        public abstract void Update(Migration migration);
        public virtual ulong Version { get; }
    }
}

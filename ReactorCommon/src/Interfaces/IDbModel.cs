/*
 * Every stored model exposes a settable integer id.
 */
namespace Reactor.Common.Interfaces
{
    public interface IDbModel
    {
        int id { get; set; }
    }
}

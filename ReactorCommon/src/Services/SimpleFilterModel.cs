/*
 * Immutable pair of filter Id and name that FilterService keeps as the default filter.
 */
namespace Reactor.Common.Services
{
    public class SimpleFilterModel
    {
        public string Id { get; }

        public string Name { get; }

        public SimpleFilterModel(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}

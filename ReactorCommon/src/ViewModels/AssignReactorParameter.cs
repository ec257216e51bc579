/*
 * Immutable wrapper holding one ReactorSystemFamily, set in the constructor and exposed read-only.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.ViewModels
{
    public class AssignReactorParameter
    {
        public AssignReactorParameter(ReactorSystemFamily reactorType)
        {
            ReactorType = reactorType;
        }

        public ReactorSystemFamily ReactorType { get; }
    }
}

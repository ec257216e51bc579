using Reactor.Common.Enums;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Navigation parameter carrying the family of the unit whose key was reset.
    /// </summary>
    public class ResetKeyParameter
    {
        public ResetKeyParameter(ReactorSystemFamily reactorType)
        {
            ReactorType = reactorType;
        }

        public ReactorSystemFamily ReactorType { get; }
    }
}

/*
 * Immutable parameter object holding an authorization flow, a reactor system family and,
 * optionally, the current IMEI. The two-argument constructor leaves CurrentImei null. The
 * three-argument one chains to it and then sets the IMEI.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.ViewModels.Base
{
    public class AuthorizationParameter
    {
        public AuthorizationParameter(
            AuthorizationFlow authorizationFlow,
            ReactorSystemFamily reactorType)
        {
            AuthorizationFlow = authorizationFlow;
            ReactorType = reactorType;
        }
        public AuthorizationParameter(
            AuthorizationFlow authorizationFlow,
            ReactorSystemFamily reactorType,
            string currentImei) : this(authorizationFlow, reactorType)
        {
            CurrentImei = currentImei;
        }
        public AuthorizationFlow AuthorizationFlow { get; }
        public string CurrentImei { get; }
        public ReactorSystemFamily ReactorType { get; }
    }
}

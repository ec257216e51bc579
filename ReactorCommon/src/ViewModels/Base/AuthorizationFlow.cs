/*
 * Enumerates the authorization flows; Default is the zero value.
 */
namespace Reactor.Common.ViewModels.Base {
    public enum AuthorizationFlow {
        Default,
        Assignment,
        AuthorizeCompanyReactor
    }
}

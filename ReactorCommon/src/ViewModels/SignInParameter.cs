/*
 * Holds an email and a code as settable string properties.
 */
namespace Reactor.Common.ViewModels
{
    public class SignInParameter
    {
        public string Email { get; set; }
        public string Code { get; set; }
    }
}

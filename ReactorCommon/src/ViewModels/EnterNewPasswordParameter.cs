/*
 * Carries an email and confirmation code into the new-password screen's Prepare.
 */
namespace Reactor.Common.ViewModels
{
    public class EnterNewPasswordParameter
    {
        public string Email { get; set; }
        public string Code { get; set; }
    }
}

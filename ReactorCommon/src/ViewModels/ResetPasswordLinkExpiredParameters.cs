/*
 * Carries the email EnterNewPasswordViewModel sends on an expired code.
 */
namespace Reactor.Common.ViewModels
{
    public class ResetPasswordLinkExpiredParameters
    {
        public string Email { get; set; }
    }
}

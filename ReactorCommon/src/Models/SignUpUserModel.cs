/*
 * Collects sign-up form fields; FullFormatPhone reads CountryCode.PhoneCode, so CountryCode must
 * be set, and a code of 44 gives "+44-" followed by the local number.
 */
namespace Reactor.Common.Models
{
    public class SignUpUserModel
    {
        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PhoneWithoutCode { get; set; }

        public CountryCodeModel CountryCode { get; set; }

        public string Password { get; set; }

        public string FullFormatPhone => $"+{CountryCode.PhoneCode}-{PhoneWithoutCode}";

        public bool IsEmailSubscription { get; set; }

    }
}

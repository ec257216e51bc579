/*
 * Plain holder for a user's contact and postal details, with no JSON attributes, so serialization
 * uses the property names as keys.
 */
namespace Reactor.Common.Models.Api
{
    public class UserInfoData
    {
        public string UserName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }

        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string StateProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }
}

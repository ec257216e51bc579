/*
 * Holds one country's code, name, phone code and language, copied from an API response with the
 * plus sign stripped from the phone code so that Label can add exactly one back.
 */
using Reactor.Common.Models.Api;

namespace Reactor.Common.Models
{
    public class CountryCodeModel
    {
        public CountryCodeModel(CountryCodeResponseModel model)
        {
            CountryCode = model.CountryCode;
            Name = model.Name;
            PhoneCode = model.PhoneCode.Replace("+", string.Empty);
            Language = model.Language;
        }

        public CountryCodeModel()
        {
        }

        public string CountryCode { get; set; }

        public string Label => $"{Name} (+{PhoneCode})";

        public string Name { get; set; }

        public string PhoneCode { get; set; }

        public string Language { get; set; }
    }
}

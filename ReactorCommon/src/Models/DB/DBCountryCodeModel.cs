using Realms;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// Cached country entry; Culture is the language the list was fetched in.
    /// </summary>
    public class DBCountryCodeModel : RealmObject
    {
        #region properties

        [Preserve]
        public string CountryCode { get; set; }

        [Preserve]
        public string PhoneCode { get; set; }

        [Preserve]
        public string Name { get; set; }

        [Preserve]
        public string Language { get; set; }

        [Preserve]
        public string Culture { get; set; }

        #endregion
    }
}

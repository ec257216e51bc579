using System.Globalization;
using Reactor.Common.Interfaces;

namespace Reactor.CrossApp.Helpers
{
    /// <summary>
    /// Gives the ISO 639-2 three-letter language code of a culture.
    /// </summary>
    public class CultureInfoHelper : ICultureInfoHelper
    {
        public string ThreeLetterISOLanguageName(CultureInfo cultureInfo)
        {
            return cultureInfo.ThreeLetterISOLanguageName;
        }
    }
}

/*
 * Gets the three-letter ISO language code of a culture.
 */
using System.Globalization;

namespace Reactor.Common.Interfaces
{
    public interface ICultureInfoHelper
    {
        string ThreeLetterISOLanguageName(CultureInfo cultureInfo);
    }
}

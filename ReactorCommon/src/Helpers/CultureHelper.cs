/*
 * Chooses the culture for string resources and passes the same culture to the localization binder.
 * A culture name saved in app settings wins. Without one, the device culture is reduced to its
 * top-level neutral culture and matched against the Name of each GalbenixLanguage value, with
 * English as the fallback.
 */
using System;
using System.Globalization;
using System.Linq;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;

namespace Reactor.Common.Helpers
{
    public class CultureHelper
    {
        public static void SetCurrentCulture()
        {
            if (string.IsNullOrEmpty(AppSettings.Instance.CurrentCulture))
            {
                StringRes.Culture = new CultureInfo(GetDefaultLanguage());
            }
            else
            {
                StringRes.Culture = new CultureInfo(AppSettings.Instance.CurrentCulture);
            }

            // The binder gets the same culture, so attribute-based texts match StringRes.
            LocalizationBinder.SetCurrentCulture(StringRes.Culture);
        }

        public static string GetDefaultLanguage()
        {
            var languages = Enum.GetValues(typeof(GalbenixLanguage)).Cast<GalbenixLanguage>().ToList();

            var defaultLanguage = GalbenixLanguage.English;
            // For example, a device culture of "de-AT" reduces to "de".
            var parent = FindParentCulture(CultureInfo.CurrentCulture);
            // Names are compared exactly, and no match keeps English.
            if (languages.Any(x => x.Name() == parent.Name))
            {
                defaultLanguage = languages.First(x => x.Name() == parent.Name);
            }

            return defaultLanguage.Name();
        }

        private static CultureInfo FindParentCulture(CultureInfo culture)
        {
            // The invariant culture is the root and has an empty name, so the recursion stops at
            // the culture directly below it.
            if (string.IsNullOrEmpty(culture.Parent.Name))
            {
                return culture;
            }

            return FindParentCulture(culture.Parent);
        }
    }
}

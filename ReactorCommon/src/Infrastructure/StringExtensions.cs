/*
 * Turns enum values into display strings. Each method reflects the field named by the value and
 * returns a text from the first attribute of one kind: localized text, multi text, dashboard
 * header, unit short form, language display name, or language name. When the field has no such
 * attribute, the value's own name is returned. Attributes are built anew on each
 * GetCustomAttributes call, so resource-backed texts follow the culture current at that call.
 */
using System.Linq;
using System.Reflection;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Infrastructure
{
    public static class StringExtensions
    {
        public static string ToLocalizedString<T>(this T en)
            where T : struct
        {
            // GetField by name works only for a value equal to one declared member; any other
            // struct, or a combined flags value, gives null and makes the call throw.
            var attributes =
                (LocalizedString[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(LocalizedString), false);

            if (attributes != null && attributes.Any())
            {
                // When several attributes are present, only one is read.
                return attributes.First().Text;
            }

            return en.ToString();
        }

        public static string ToMultiLocalizedString<T>(this T en)
            where T : struct
        {
            var attributes =
                (MultiFullLocalizedStringAttribute[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(MultiFullLocalizedStringAttribute), false);

            if (attributes != null && attributes.Any())
            {
                return attributes.First().Text;
            }

            return en.ToString();
        }

        public static string ToDashboardHeaderLocalizedString<T>(this T en)
            where T : struct
        {
            var attributes =
                (DashboardHeaderLocalisedStringAttribute[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(DashboardHeaderLocalisedStringAttribute), false);

            if (attributes != null && attributes.Any())
            {
                // This text already has its {0} replaced by a line break.
                return attributes.First().Text;
            }

            return en.ToString();
        }

        public static string ToUnitShortFormLocalizedString<T>(this T en)
            where T : struct
        {
            var attributes =
                (UnitShortFormLocalisedStringAttribute[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(UnitShortFormLocalisedStringAttribute), false);

            if (attributes != null && attributes.Any())
            {
                return attributes.First().Text;
            }

            return en.ToString();
        }

        public static string Display<T>(this T en)
            where T : struct
        {
            var attributes =
                (GalbenixLanguageAttribute[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(GalbenixLanguageAttribute), false);

            if (attributes != null && attributes.Any())
            {
                // Display returns the user-facing name, while Name below returns the culture name
                // that CultureHelper compares.
                return attributes.First().DisplayName;
            }

            return en.ToString();
        }

        /// <summary>
        /// Not generic, so it applies only to GalbenixLanguage values.
        /// </summary>
        public static string Name(this GalbenixLanguage en)
        {
            var attributes =
                (GalbenixLanguageAttribute[])en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(GalbenixLanguageAttribute), false);

            if (attributes != null && attributes.Any())
            {
                return attributes.First().Name;
            }

            return en.ToString();
        }
    }
}

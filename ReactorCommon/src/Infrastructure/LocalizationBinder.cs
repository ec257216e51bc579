/*
 * Looks up localized strings through a static language binder. It switches the display language
 * only when the registered text provider is the MvvmCross resx provider; with any other provider,
 * SetCurrentCulture does nothing.
 */
using System.Globalization;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Plugin.ResxLocalization;

namespace Reactor.Common.Infrastructure
{
    public static class LocalizationBinder
    {
        public static IMvxLanguageBinder LocalizedTextSource { get; private set; } = new MvxLanguageBinder("", "");

        public static string GetText(string stringName)
        {
            return LocalizedTextSource.GetText(stringName);
        }

        public static void SetCurrentCulture(CultureInfo culture)
        {
            if(Mvx.IoCProvider.TryResolve(out IMvxTextProvider textProvider))
            {
                if(textProvider is MvxResxTextProvider resxTextProvider)
                {
                    resxTextProvider.CurrentLanguage = culture;
                }
            }
        }
    }
}

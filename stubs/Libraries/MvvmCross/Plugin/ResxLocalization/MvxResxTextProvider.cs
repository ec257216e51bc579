// Stand-in for MvvmCross.Plugin.ResxLocalization (not served here): texts from a resx ResourceManager.
using System.Globalization;
using System.Linq;
using System.Resources;
using MvvmCross.Localization;

namespace MvvmCross.Plugin.ResxLocalization
{
    /// <summary>
    /// Reads texts from a <see cref="ResourceManager"/> in <see cref="CurrentLanguage"/>, or in the
    /// current UI culture while that is unset. The key is the non-empty parts joined by dots.
    /// </summary>
    public class MvxResxTextProvider : IMvxTextProvider
    {
        private readonly ResourceManager _resourceManager;

        public MvxResxTextProvider(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public CultureInfo CurrentLanguage { get; set; }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            var key = string.Join(".", new[] { namespaceKey, typeKey, name }.Where(p => !string.IsNullOrEmpty(p)));
            return _resourceManager.GetString(key, CurrentLanguage ?? CultureInfo.CurrentUICulture);
        }
    }
}

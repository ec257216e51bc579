/*
 * A terms-of-use page whose text is rebuilt on each read as the current platform's CSS followed by
 * the localized terms.
 */
using Reactor.Common.Helpers;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SettingsTermsOfUseViewModel : BaseViewModel
    {
        public string TermsOfUseText => CssHelper.GetCSSForCurrentPlatform() + StringRes.TermsOfUseText;

        public SettingsTermsOfUseViewModel()
        {
            PageTitle = StringRes.TermsOfUse;
        }
    }
}

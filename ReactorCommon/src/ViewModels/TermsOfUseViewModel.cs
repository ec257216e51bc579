/*
 * Terms-of-use screen whose text is the platform's CSS followed by the localized terms. Accepting
 * records TermsOfUseShown and pops to the dashboard or to sign-in.
 */
using System.Resources;
using Galbenix.Reactor.ViewModels;
using MvvmCross.Commands;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class TermsOfUseViewModel : BaseViewModel
    {
        private IMvxCommand _connectCommand;
        public string TermsOfUseHeader => StringRes.TermsOfUse;
        public string TermsOfUseText => CssHelper.GetCSSForCurrentPlatform() + StringRes.TermsOfUseText;
        public TermsOfUseViewModel()
        {
        }

        public IMvxCommand ConnectCommand => _connectCommand ?? (_connectCommand = new MvxCommand(OnConnectCommandFired));

        private void OnConnectCommandFired()
        {
            AppSettings.Instance.TermsOfUseShown = true;
            AppSettings.Instance.Save();
            // && binds tighter than ||, so skipped sign-in alone is enough. Otherwise a sign-in
            // with KeepSignIn is required.
            if (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.UserIdentity.KeepSignIn || AppSettings.Instance.SkippedSignIn)
            {
                // ChangePresentation is not awaited, so the method returns before the navigation
                // finishes.
                NavigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
            }
            else
            {
                NavigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
            }
        }
    }
}

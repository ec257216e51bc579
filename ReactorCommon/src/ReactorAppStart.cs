/*
 * Drives application start: ApplicationStartup prepares settings and session state synchronously,
 * then the base class calls NavigateToFirstViewModel to pick the first screen. A remembered
 * sign-in is kept only when the device has internet and a settings refresh succeeds; otherwise
 * settings are cleared. Navigation tries terms of use first, then a deep link, then the dashboard
 * or sign-in.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.Navigation;
using MvvmCross.Plugin.ResxLocalization;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels;
using Xamarin.Essentials;
using Constants = Reactor.Common.Infrastructure.Constants;
using DeepLinkingService = Reactor.Common.Services.DeepLinkingService;
using EnvironmentService = Reactor.Common.Services.EnvironmentService;
using UserSettingsService = Reactor.Common.Services.UserSettingsService;

namespace Reactor.Common
{
    public class ReactorAppStart : MvxAppStart
    {
        /// <summary>
        /// This flag is static, so it outlives any one app-start instance. Only the Android branch
        /// reads it, and any successful deep-link navigation resets it.
        /// </summary>
        public static bool DeepLinkUsed { get; set; }


        public ReactorAppStart(IMvxApplication application, IMvxNavigationService navigationService)
            : base(application, navigationService)
        {
        }

        protected override Task<object> ApplicationStartup(object hint = null)
        {
            // Clears settings when no environment is configured, before the sign-in check below
            // reads them.
            if (!EnvironmentService.Instance.HasAnyEnvironment)
            {
                UserSettingsService.Instance.ClearSettings();
            }

            if (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.UserIdentity.KeepSignIn)
            {
                var networkAccess = Connectivity.NetworkAccess;

                if (networkAccess == NetworkAccess.Internet)
                {
                    // The refresh runs on a thread-pool task, and .Result below blocks this
                    // startup thread until the task completes. The catch sets false, so when the
                    // refresh throws, the wait ends with false rather than an exception.
                    var tcs = new TaskCompletionSource<bool>();
                    Task.Run(async () =>
                    {
                        try
                        {
                            var refreshResult = await UserSettingsService.Instance.RefreshSettings(CancellationToken.None, true).ConfigureAwait(continueOnCapturedContext: false);
                            tcs.SetResult(refreshResult);
                        }
                        catch (Exception)
                        {
                            tcs.SetResult(false);
                        }
                    });
                    // A refresh that fails or returns false drops the remembered session, just as
                    // having no internet does below.
                    if (!tcs.Task.Result)
                    {
                        UserSettingsService.Instance.ClearSettings();
                    }
                }
                else
                {
                    UserSettingsService.Instance.ClearSettings();
                }
            }

            // A client ID is generated once and saved; later starts reuse the stored value.
            if (string.IsNullOrWhiteSpace(AppSettings.Instance.ClientID))
            {
                AppSettings.Instance.ClientID = Guid.NewGuid().ToString();
                AppSettings.Instance.Save();
            }

            // The culture is set before region and language are logged below.
            CultureHelper.SetCurrentCulture();

            if (!AppSettings.Instance.RegionAndLanguageTracked)
            {
                LogRegionAndLanguage();
                AppSettings.Instance.RegionAndLanguageTracked = true;
                AppSettings.Instance.Save();
            }

            // This flag is recomputed on every start from the current country code.
            AppSettings.Instance.YieldCalculatorAllowed = Constants.YieldCalculatorAllowedCountryCodes.Contains(AppSettings.Instance.CountryCode);

            return base.ApplicationStartup(hint);
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            Console.WriteLine("------> NavigateToFirstViewModel called <------");
            try
            {
                if (!AppSettings.Instance.TermsOfUseShown)
                {
                    await NavigationService.Navigate<TermsOfUseViewModel>();
                    return;
                }

                var isValidDeepLink = false;
                switch (AppSettings.Instance.Platform)
                {
                    case "Android":
                        // On Android, a pending DeepLinkUsed flag counts as a handled link without
                        // calling the service. A platform string other than these two leaves
                        // isValidDeepLink false.
                        isValidDeepLink = DeepLinkUsed || await DeepLinkingService.Instance.TryNavigateToTarget();
                        break;
                    case "iOS":
                        isValidDeepLink = await DeepLinkingService.Instance.TryNavigateToTarget();
                        break;
                }

                if (isValidDeepLink)
                {
                    DeepLinkUsed = false;
                    return;
                }

                // Users who are signed in with keep-sign-in, or who skipped sign-in, both land on
                // the dashboard; everyone else goes to sign-in.
                if (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.UserIdentity.KeepSignIn)
                {
                    await NavigationService.Navigate<DashboardViewModel>();
                }
                else if (AppSettings.Instance.SkippedSignIn)
                {
                    await NavigationService.Navigate<DashboardViewModel>();
                }
                else
                {
                    await NavigationService.Navigate<SignInViewModel>();
                }
            }
            catch (Exception ex)
            {
                // Any navigation exception is wrapped with context via MvxWrap before it
                // propagates.
                throw ex.MvxWrap("Problem navigating to FirstViewModel");
            }
        }

        /// <summary>
        /// Sends two analytics events: region from the stored country code, and language from the
        /// resource culture's display name.
        /// </summary>
        private void LogRegionAndLanguage()
        {
            var regionProperties = new System.Collections.Generic.Dictionary<object, object> { { AnalyticsEvents.REGION, AppSettings.Instance.CountryCode } };
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.REGION, regionProperties);

            var languageProperties = new System.Collections.Generic.Dictionary<object, object> { { AnalyticsEvents.LANGUAGE, Resources.StringRes.Culture.DisplayName } };
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.LANGUAGE, languageProperties);
        }
    }
}

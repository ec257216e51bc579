/*
 * Turns a stored launch URL into an in-app navigation target. Url is a static slot read by
 * TryNavigateToTarget, which parses it with ParseToParameter into a LaunchedParameters record. It
 * then pops to or opens the matching screen: a dashboard menu page, sign-in for confirming a
 * registration, the new-password screen, or the dashboard for a chosen reactor. Url is cleared
 * after each attempt whatever the outcome, so a link is acted on at most once.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Messages;
using Reactor.Common.PresentationHints;
using Reactor.Common.ViewModels;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    /// <summary>
    /// Result of parsing a link: the link kind, its main value (an email, a menu name or an IMEI)
    /// and, for account links, the code.
    /// </summary>
    public class LaunchedParameters
    {
        public LaunchedParameters(DeepLinkParameter type, string parameter)
        {
            DeepLinkType = type;
            Parameter = parameter;
        }

        public DeepLinkParameter DeepLinkType { get; set; }
        public string Parameter { get; set; }
        public string Code { get; set; }
    }

    public class DeepLinkingService : IDeepLinkingService
    {
        #region Class Methods
        public static IDeepLinkingService Instance => Mvx.IoCProvider.Resolve<IDeepLinkingService>();

        /// <summary>
        /// Set before TryNavigateToTarget is called. Null or empty means there is nothing to
        /// handle.
        /// </summary>
        public static string Url { get; set; }

        private IMvxNavigationService _navigationService => Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        private IMvxMessenger _messanger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// Returns true when the link was handled, including when it names the menu already shown
        /// in currentMenuType. Returns false when there is no URL, when the link is not recognised,
        /// or for a menu link while the user has neither signed in nor skipped sign-in.
        /// </summary>
        public async Task<bool> TryNavigateToTarget(MenuType? currentMenuType = null)
        {
            try
            {
                LaunchedParameters launchedParameters = ParseToParameter(Url);
                if (launchedParameters == null)
                {
                    return false;
                }
                else if (launchedParameters.DeepLinkType == DeepLinkParameter.DashboardMenu)
                {
                    if (UserSettingsService.Instance.IsSignIned || AppSettings.Instance.SkippedSignIn)
                    {
                        // Parsing succeeds here because ParseToParameter only produces menu links
                        // whose value parses as a MenuType.
                        Enum.TryParse(launchedParameters.Parameter, out MenuType menuType);
                        if (currentMenuType.HasValue && currentMenuType.Value == menuType)
                            return true;

                        switch (menuType)
                        {
                            case MenuType.Dashboard:
                                await _navigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
                                break;
                            case MenuType.Reports:
                                await _navigationService.ChangePresentation(new PopToPresentationHint<ReportsListRootViewModel>());
                                break;
                            case MenuType.Settings:
                                await _navigationService.ChangePresentation(new PopToPresentationHint<SettingsViewModel>());
                                break;
                            default:
                                await _navigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
                                break;
                        }
                        _messanger.Publish(new UpdateSelectedMenuItemMessage(this) { MenuType = menuType });
                        return true;
                    }
                }
                else if (launchedParameters.DeepLinkType == DeepLinkParameter.Registration)
                {
                    // The parameters are stored on SignInViewModel before the pop, so the sign-in
                    // screen opens in the confirm-registration state with the email and code.
                    SignInViewModel.SetParameters(SignInViewModel.ScreenState.ConfirmRegister, new SignInParameter()
                    {
                        Email = launchedParameters.Parameter,
                        Code = launchedParameters.Code
                    });
                    await _navigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
                    return true;
                }
                else if (launchedParameters.DeepLinkType == DeepLinkParameter.ChangePassword)
                {
                    await _navigationService.Navigate<EnterNewPasswordViewModel, object>(new EnterNewPasswordParameter()
                    {
                        Email = launchedParameters.Parameter,
                        Code = launchedParameters.Code
                    });
                    return true;
                }
                else if (launchedParameters.DeepLinkType == DeepLinkParameter.Reactor)
                {
                    // The IMEI is stored and saved before popping so the dashboard shows that
                    // reactor. The value is null if the link had no imei value.
                    AppSettings.Instance.CurrentReactorIMEI = launchedParameters.Parameter;
                    Infrastructure.AppSettings.Instance.Save();
                    await _navigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
                    _messanger.Publish(new UpdateSelectedMenuItemMessage(this) { MenuType = MenuType.Dashboard });
                    return true;
                }
                return false;
            }
            finally
            {
                // Runs on every return and on an exception, so a link that is rejected or fails is
                // not tried again.
                Url = null;
            }
        }

        /// <summary>
        /// Parse sharing link for navigation parameters
        /// </summary>
        private LaunchedParameters ParseToParameter(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            var dictionaryParameter = new Dictionary<string, string>();
            // Splitting on '?', '&' and '=' leaves the path first, followed by name/value pairs.
            // "host/account/login?userName=u&code=12" gives [host/account/login, userName, u,
            // code, 12], so the loop from index 1 maps userName to u and code to 12. A trailing
            // name without a value is left out.
            var urlParts = url.Split(new char[] { '?', '&', '=' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i + 1 < urlParts.Length; i += 2)
                dictionaryParameter[urlParts[i]] = urlParts[i + 1];

            // Checks run in this order, so a URL matching several patterns takes the first match.
            // A missing userName or code becomes an empty string.
            if (url.Contains("account/set-password"))
            {
                dictionaryParameter.TryGetValue("userName", out var email);
                dictionaryParameter.TryGetValue("code", out var code);

                return new LaunchedParameters(DeepLinkParameter.ChangePassword, email ?? string.Empty)
                {
                    Code = code ?? string.Empty
                };
            }
            else if (url.Contains("account/login"))
            {
                dictionaryParameter.TryGetValue("userName", out var email);
                dictionaryParameter.TryGetValue("code", out var code);
                return new LaunchedParameters(DeepLinkParameter.Registration, email ?? string.Empty){
                    Code = code ?? string.Empty
                };
            }
            else if (url.Contains("menu"))
            {
                dictionaryParameter.TryGetValue("menu", out var parameter);
                // A menu link whose value is not a MenuType name does not return here and falls
                // through to the reactor check.
                if (Enum.TryParse(parameter, out MenuType menuType))
                    return new LaunchedParameters(DeepLinkParameter.DashboardMenu, parameter);
            }
            if (url.Contains("reactor/location"))
            {
                dictionaryParameter.TryGetValue("imei", out var parameter);
                return new LaunchedParameters(DeepLinkParameter.Reactor, parameter);
            }
            return null;
        }
        #endregion
    }
}

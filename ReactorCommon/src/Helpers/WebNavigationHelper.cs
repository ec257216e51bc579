/*
 * Opens pages of the current environment's web site in the external browser for the signed-in
 * user. Each method reads the email and refresh token from the user settings, using empty strings
 * when the identity is missing. It appends both, escaped, as query parameters to the environment's
 * WebUrl, logs an analytics event through the MvvmCross IoC container, and then awaits the browser
 * launch. Only the company and map targets add extra path or query data.
 */
using MvvmCross;
using Newtonsoft.Json;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Reactor.Common.Helpers
{
    public static class WebNavigationHelper
    {
        public static async Task NavigateToWebCompany(UserSettingsService userSettingsService, WebCompanyAction companyAction)
        {
            var companyProfileId = userSettingsService.PersonalInfo?.ActiveCompanyProfileId ?? string.Empty;
            var userEmail = userSettingsService.UserIdentity?.Email ?? string.Empty;
            var userRefreshToken = userSettingsService.UserIdentity?.RefreshToken ?? string.Empty;
            // Without an active company the path is "no-company" and the action segment is
            // dropped. With profile id "42" the path is "42/" followed by the action's localized
            // string.
            var companyPath = string.IsNullOrEmpty(companyProfileId) ? "no-company" : companyProfileId + "/" + companyAction.ToLocalizedString();

            // EscapeDataString keeps characters such as @ or + in the email from splitting the
            // query. An empty email or token yields an empty parameter value.
            var url = EnvironmentService.Instance.CurrentEnvironment.WebUrl + "/company/" + companyPath + "?email=" + Uri.EscapeDataString(userEmail) + "&refreshToken=" + Uri.EscapeDataString(userRefreshToken);
            if (companyAction == WebCompanyAction.SetUpFilter)
            url = url + "&modal=something";

            // The event records the same companyPath and localized action used in the URL. It is
            // logged before the browser opens, so it is recorded even if the launch throws.
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.NAVIGATE_WEB_COMPANY, new Dictionary<object, object> { { "Company", companyPath }, { "Action", companyAction.ToLocalizedString() } });
            await Browser.OpenAsync(url, BrowserLaunchMode.External);
        }

        public static async Task NavigateToCompanyList(UserSettingsService userSettingsService)
        {
            var userEmail = userSettingsService.UserIdentity?.Email ?? string.Empty;
            var userRefreshToken = userSettingsService.UserIdentity?.RefreshToken ?? string.Empty;

            // This URL has no company segment, so it does not depend on an active company profile.
            var url = EnvironmentService.Instance.CurrentEnvironment.WebUrl + "/personal/companies?email=" + Uri.EscapeDataString(userEmail) + "&refreshToken=" + Uri.EscapeDataString(userRefreshToken);

            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.NAVIGATE_COMPANY_LIST, null);
            await Browser.OpenAsync(url, BrowserLaunchMode.External);
        }

        public static async Task NavigateToWebInvitations(UserSettingsService userSettingsService)
        {
            var userEmail = userSettingsService.UserIdentity?.Email ?? string.Empty;
            var userRefreshToken = userSettingsService.UserIdentity?.RefreshToken ?? string.Empty;

            var url = EnvironmentService.Instance.CurrentEnvironment.WebUrl + "/personal/invitations?email=" + Uri.EscapeDataString(userEmail) + "&refreshToken=" + Uri.EscapeDataString(userRefreshToken);

            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.NAVIGATE_WEB_INVITATIONS, null);
            await Browser.OpenAsync(url, BrowserLaunchMode.External);
        }

        public static async Task NavigateToCreateCompany(UserSettingsService userSettingsService)
        {
            var userEmail = userSettingsService.UserIdentity?.Email ?? string.Empty;
            var userRefreshToken = userSettingsService.UserIdentity?.RefreshToken ?? string.Empty;

            var url = EnvironmentService.Instance.CurrentEnvironment.WebUrl + "/company/create?email=" + Uri.EscapeDataString(userEmail) + "&refreshToken=" + Uri.EscapeDataString(userRefreshToken);

            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.NAVIGATE_CREATE_COMPANY, null);
            await Browser.OpenAsync(url, BrowserLaunchMode.External);
        }

        public static async Task NavigateToMap(UserSettingsService userSettingsService, string imei = null)
        {
            var userEmail = userSettingsService.UserIdentity?.Email ?? string.Empty;
            var userRefreshToken = userSettingsService.UserIdentity?.RefreshToken ?? string.Empty;

            var url = EnvironmentService.Instance.CurrentEnvironment.WebUrl + "/reactors/map?email=" + Uri.EscapeDataString(userEmail) + "&refreshToken=" + Uri.EscapeDataString(userRefreshToken);
            // The imei parameter is added only when a non-null, non-empty value is passed. The
            // default null gives the plain map URL.
            if (!string.IsNullOrEmpty(imei))
            {
                url += "&imei=" + imei;
            }

            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.NAVIGATE_WEB_MAP, null);
            await Browser.OpenAsync(url, BrowserLaunchMode.External);
        }
    }
}

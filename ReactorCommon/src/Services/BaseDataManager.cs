using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using MvvmCross;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;

namespace Reactor.Common.Services
{
    /// <summary>
    /// Base of the API services: the current environment, the local database, the request
    /// language and time offset, and one new ApiService per call.
    /// </summary>
    public abstract class BaseDataManager
    {
        protected readonly IDbService _dbService;

        protected BaseDataManager()
        {
            _dbService = Mvx.IoCProvider.Resolve<IDbService>();
        }

        /// <summary>
        /// Read on every use, so a switch of environment applies to the next call.
        /// </summary>
        protected EnvironmentModel CurrentEnvironment => EnvironmentService.Instance.CurrentEnvironment;

        /// <summary>
        /// ISO 639-2 code of the UI language, e.g. "eng".
        /// </summary>
        public string ThreeLetterLanguage => CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName;

        /// <summary>
        /// Local offset from UTC in minutes, e.g. -300 for UTC-5.
        /// </summary>
        protected int UtcOffsetMinutes => (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;

        /// <summary>
        /// A new service with its own worker; the given headers go with every request it sends.
        /// </summary>
        protected virtual IApiService CreateApiService(Dictionary<string, string> customHeaders = null)
        {
            var apiService = new ApiService(Mvx.IoCProvider.Resolve<IApiWorker>());
            if (customHeaders != null)
            {
                foreach (var header in customHeaders)
                {
                    apiService.Headers[header.Key] = header.Value;
                }
            }

            return apiService;
        }

        /// <summary>
        /// Same, with "Authorization: bearer &lt;IdToken&gt;" when a user is signed in.
        /// </summary>
        protected IApiService CreateApiServiceWithUserAuthorizationToken()
        {
            var headers = new Dictionary<string, string>();
            if (UserSettingsService.Instance.UserIdentity != null)
            {
                headers[HttpRequestHeader.Authorization.ToString()] = UserSettingsService.Instance.UserIdentity.AuthorizationToken;
            }

            return CreateApiService(headers);
        }

        /// <summary>
        /// Maps the outcomes a service does not handle itself to the error state of the same
        /// meaning.
        /// </summary>
        protected ErrorState CheckDefaultResponseStatus(ResponseType responseType)
        {
            switch (responseType)
            {
                case ResponseType.Success:
                    return ErrorState.Success;
                case ResponseType.NoInternet:
                    return ErrorState.NoInternet;
                case ResponseType.TokenCancel:
                    return ErrorState.TokenCancel;
                case ResponseType.PasswordChanged:
                    return ErrorState.PasswordChanged;
                case ResponseType.InternalServerError:
                    return ErrorState.InternalServerError;
                case ResponseType.DataInvalid:
                    return ErrorState.DataInvalid;
                case ResponseType.TokenExpired:
                case ResponseType.InvalidToken:
                    return ErrorState.InvalidToken;
                case ResponseType.Custom:
                    return ErrorState.CustomError;
                default:
                    return ErrorState.ServiceUnavailable;
            }
        }

        /// <summary>
        /// Logs an answer that could not be used, with what was received.
        /// </summary>
        protected void LogDataInvalidException(string analyticsEvent, string details)
        {
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(analyticsEvent, new Dictionary<object, object> { { "details", details } });
        }
    }
}

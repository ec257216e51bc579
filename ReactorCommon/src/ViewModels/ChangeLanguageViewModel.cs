/*
 * Shows the supported languages and applies the one the user picks. Start builds the list from the
 * language enum and marks the entry that matches the current resource culture. The change command
 * updates the culture, saves it in the app settings, notifies other screens through the messenger
 * and refreshes several dependent services. It then sends the new language to the user profile in
 * the background. A new send cancels the one still in flight, which is tracked in a shared
 * cancellation source field.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models;
using Reactor.Common.Models.User;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.ViewModels
{
    public class ChangeLanguageViewModel : BaseViewModel
    {
        #region Dependency Service
        private readonly IAwsManager _awsManager;
        private readonly IUserApiService _userApiService;
        private readonly IMvxLog _logger;
        #endregion

        #region Fields

        private IMvxCommand _changeLanguageCommand;
        /// <summary>
        /// Tracks the profile update that is in flight, so a newer language choice can cancel an
        /// older request.
        /// </summary>
        private CancellationTokenSource _sendLangCancellationTokenSource;
        #endregion

        #region Property

        public List<LanguageModel> Languages { get; set; }

        #endregion

        public ChangeLanguageViewModel(IAwsManager awsManager, IUserApiService userApiService, IMvxLog logger)
        {
            _awsManager = awsManager;
            _userApiService = userApiService;
            _logger = logger;
        }

        public override void Start()
        {
            base.Start();

            // Falls back to the device culture, so the selection comparison below always has a
            // culture name.
            if (StringRes.Culture == null)
            {
                StringRes.Culture = CultureInfo.CurrentCulture;
            }

            // Creates one entry for each enum value. An entry is selected when its Name() equals
            // the culture name, so at most one entry matches unless two values share a name.
            Languages = Enum.GetValues(typeof(GalbenixLanguage))
                            .Cast<GalbenixLanguage>()
                            .Select(x => new LanguageModel
                            {
                                Language = x,
                                Selected = x.Name() == StringRes.Culture.Name,
                            })
                            .ToList();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Set on each appearance, so the title shows in the language chosen most recently.
            PageTitle = StringRes.ChangeLanguage;
        }

        public IMvxCommand ChangeLanguageCommand =>
                                _changeLanguageCommand ?? (_changeLanguageCommand = new MvvmCross.Commands.MvxCommand<LanguageModel>((item) =>
                                {
                                    // Clears the previous selection first, which keeps a single
                                    // item marked.
                                    var selectedItem = Languages.FirstOrDefault(x => x.Selected);
                                    if (selectedItem != null)
                                    {
                                        selectedItem.Selected = false;
                                    }

                                    item.Selected = true;

                                    // The culture is switched before PageTitle is read again, so
                                    // the title comes back in the new language.
                                    StringRes.Culture = new CultureInfo(item.Language.Name());
                                    PageTitle = StringRes.ChangeLanguage;
                                    LocalizationBinder.SetCurrentCulture(StringRes.Culture);
                                    AppSettings.Instance.CurrentCulture = item.Language.Name();
                                    AppSettings.Instance.Save();

                                    // Other view models subscribed to ChangeLanguageMessage
                                    // refresh their text after the culture and settings are
                                    // updated.
                                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ChangeLanguageMessage(this));

                                    _awsManager.RegisterOrUpdateDeviceAttributes();

                                    ReportService.Instance.ClearConfiguration();

                                    // Not awaited, so the command completes at once and the
                                    // profile update runs in the background; its errors are
                                    // handled inside the method.
                                    SendLanguageToService(item.Language.Name());

                                    var props = new Dictionary<object, object>
                                    {
                                        { AnalyticsEvents.LANGUAGE, AppSettings.Instance.CurrentCulture.ToUpper() }
                                    };
                                    Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.LANGUAGE_CHANGED, props);
                                }));

        private async Task SendLanguageToService(string languageName)
        {
            try
            {
                // Cancels any earlier request still running before starting a new one.
                if (_sendLangCancellationTokenSource != null)
                {
                    _sendLangCancellationTokenSource.Cancel();
                    _sendLangCancellationTokenSource = null;
                }

                using (_sendLangCancellationTokenSource = new CancellationTokenSource())
                {
                    // Only signed-in users have a profile to update; otherwise the source is
                    // created and disposed with no call made.
                    if (UserSettingsService.Instance.IsSignIned)
                    {
                        // Copies every field of the stored personal info and changes only the
                        // language.
                        var newInfo = new Models.User.PersonalInfo(UserSettingsService.Instance.PersonalInfo.Id,
                                                      UserSettingsService.Instance.PersonalInfo.Email, 
                                                      UserSettingsService.Instance.PersonalInfo.FirstName,
                                                      UserSettingsService.Instance.PersonalInfo.LastName, languageName,
                                                      UserSettingsService.Instance.PersonalInfo.Country, 
                                                      UserSettingsService.Instance.PersonalInfo.Phone,
                                                      UserSettingsService.Instance.PersonalInfo.ActiveCompanyProfileId,
                                                      UserSettingsService.Instance.PersonalInfo.IsEmailSubscription);

                        var response = await _userApiService.UpdatePersonalInfo(newInfo, _sendLangCancellationTokenSource.Token);

                        // The stored profile is replaced with the server response only when the
                        // call succeeds, so a failed update keeps the local data as it was.
                        if (response.IsSuccess)
                        {
                            UserSettingsService.Instance.SavePersonalInfo(response.Result);
                        }
                    }
                }
            }
            catch (Exception)
            {
                _logger.Error($"Sending language {languageName} to the aws service failed");
            }
            finally
            {
                _sendLangCancellationTokenSource = null;
            }
        }
    }
}

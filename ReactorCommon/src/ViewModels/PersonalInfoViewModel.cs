/*
 * Personal-info screen that hosts three tabs and keeps them in step with the server. The
 * constructor loads the personal info, companies and invitations tab view models and subscribes to
 * EnterForegroundMessage. Initialize and each return to the foreground refresh the user settings
 * first, then update all tabs in parallel. The subscription is released in ViewDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class PersonalInfoViewModel : BaseViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _messenger;
        private readonly UserSettingsService _userSettingsService;
        private readonly IMvxViewModelLoader _mvxViewModelLoader;

        /// <summary>
        /// Kept so that this same subscription can be removed in ViewDestroy.
        /// </summary>
        private readonly MvxSubscriptionToken _enterForegroundMessageToken;

        #region Properties
        public List<BasePersonalInfoTabViewModel> PersonalInfoTabsSource { get; set; }
        #endregion

        public PersonalInfoViewModel(IDialogService dialogService, IMvxMessenger messenger, UserSettingsService userSettingsService, IMvxViewModelLoader mvxViewModelLoader)
        {
            _dialogService = dialogService;
            _messenger = messenger;
            _userSettingsService = userSettingsService;
            _mvxViewModelLoader = mvxViewModelLoader;

            PageTitle = StringRes.PersonalInfo;

            InitTabSource();

            _enterForegroundMessageToken = _messenger.Subscribe<EnterForegroundMessage>(async _ =>
            {
                // Unlike the initial load, this refresh passes needRefreshToken as true.
                await UpdateDataForTabs(true);
            });
        }

        #region Methods
        public override async Task Initialize()
        {
            await UpdateDataForTabs();

            await base.Initialize();
        }

        private async Task UpdateDataForTabs(bool needRefreshToken = false)
        {
            IsLoading = true;

            try
            {
                // Settings are refreshed before the tabs update, because tabs such as
                // PersonalInfoTabViewModel read the cached PersonalInfo.
                await _userSettingsService.RefreshSettings(CancellationToken.None, needRefreshToken);

                var tabsTasks = PersonalInfoTabsSource.Select(tabViewModel => tabViewModel.UpdateTabData());

                // Awaiting WhenAll rethrows only the first failing tab's exception, and tabs that
                // catch their own errors never reach this handler.
                await Task.WhenAll(tabsTasks.ToArray());
            }
            catch (AggregateException ex)
            {
                _dialogService.ShowToast(ex.Message, ToastMessageType.Error);
            }
            catch (System.Exception ex)
            {
                _dialogService.ShowToast(ex.Message, ToastMessageType.Error, false);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void InitTabSource()
        {
            // Each loaded view model is cast to BasePersonalInfoTabViewModel, and Cast throws if a
            // loaded type does not derive from it.
            PersonalInfoTabsSource = new List<IMvxViewModel>
            {
                _mvxViewModelLoader.LoadViewModel(new MvxViewModelRequest<PersonalInfoTabViewModel>(), null),
                _mvxViewModelLoader.LoadViewModel(new MvxViewModelRequest<PersonalInfoCompaniesTabViewModel>(), null),
                _mvxViewModelLoader.LoadViewModel(new MvxViewModelRequest<PersonalInfoInvitationsTabViewModel>(), null)
            }.Cast<BasePersonalInfoTabViewModel>().ToList();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _messenger.Unsubscribe<EnterForegroundMessage>(_enterForegroundMessageToken);

            base.ViewDestroy(viewFinishing);
        }
        #endregion
    }
}

/*
 * Invitations tab that reports whether the current user has any pending company invitations.
 * UpdateTabData fetches the invitations for the cached user id and sets ActualInvitationsExists.
 * That setter also notifies Description, so the bound text switches between the no-invitations and
 * has-invitation messages. API errors and other exceptions become error toasts instead of
 * propagating, and a failed refresh leaves the previous value in place. ShowInvitationsInWeb opens
 * the invitations page through the web navigation helper.
 */
using MvvmCross.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api.Users;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;

namespace Reactor.Common.ViewModels
{
    public class PersonalInfoInvitationsTabViewModel : BasePersonalInfoTabViewModel
    {
        #region fields       
        private readonly UserSettingsService _userSettingsService;
        private readonly IDialogService _dialogService;
        private readonly IUserApiService _userApiService;

        private bool _actualInvitationsExists;
        private IMvxAsyncCommand _showInvitationsInWeb;
        #endregion

        public PersonalInfoInvitationsTabViewModel(
            IUserApiService userApiService,
            UserSettingsService userSettingsService,
            IDialogService dialogService)
        {
            _userSettingsService = userSettingsService;
            _dialogService = dialogService;
            _userApiService = userApiService;

            Title = StringRes.Invitations.ToUpper();
        }

        #region properties
        public bool ActualInvitationsExists
        {
            get => _actualInvitationsExists;

            set
            {
                SetProperty(ref _actualInvitationsExists, value);
                // Description is computed, so it has to be notified by hand whenever the flag
                // changes.
                RaisePropertyChanged(() => Description);
            }
        }

        public string Description => !ActualInvitationsExists
            ? StringRes.InvitationsNotExists
            : StringRes.YouHaveInvitationToCompany;
        #endregion

        public override async Task UpdateTabData()
        {
            try
            {
                var resultWrapper = await _userApiService.GetInvitationsForUser(_userSettingsService.PersonalInfo.Id);

                if (resultWrapper.IsSuccess)
                {
                    // Only Pending invitations count, so an empty list or a list with no pending
                    // entries gives false.
                    ActualInvitationsExists = resultWrapper.Result.Content.Any(i => i.Status == InvitationStatus.Pending);
                }
                else
                {
                    // Wrapped in AggregateException so the first catch shows the API's own error
                    // text. Any other exception falls through to the generic server-error toast.
                    throw new AggregateException(resultWrapper.ToStringError());
                }                
            }
            catch (AggregateException ex)
            {
                _dialogService.ShowToast(ex.Message, ToastMessageType.Error);
            }
            catch
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error);
            }
        }

        #region commands
        public IMvxAsyncCommand ShowInvitationsInWeb
        {
            get => _showInvitationsInWeb
                ?? (_showInvitationsInWeb = new MvxAsyncCommand(async () => await WebNavigationHelper.NavigateToWebInvitations(_userSettingsService)));
        }
        #endregion
    }
}

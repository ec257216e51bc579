/*
 * Lets a signed-in user change their password by entering the current password plus a new one and
 * its confirmation. ConfirmAsync first runs the base validation, then checks for internet access
 * before calling the authorization service. On success it closes the page with true; a service
 * error is shown on the current-password field, and any exception becomes an error toast.
 * IsLoading is set for the whole attempt and cleared in the finally block.
 */
using System;
using System.Threading.Tasks;
using Reactor.Common.Commands;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Xamarin.Essentials;

namespace Reactor.Common.ViewModels
{
    public class ChangePasswordViewModel : BaseSetupPasswordViewModel
    {
        /// <summary>
        /// The new-password and confirmation inputs replace the base ones only to change their
        /// captions; the trailing asterisk marks them as required.
        /// </summary>
        public override Infrastructure.ValidTextInput Password { get; set; } = new Infrastructure.ValidTextInput($"{StringRes.NewPassword.ToUpper()}*");

        public override Infrastructure.ValidTextInput ConfirmPassword { get; set; } = new Infrastructure.ValidTextInput($"{StringRes.ConfirmNewPassword.ToUpper()}*");

        public Infrastructure.ValidTextInput CurrentPassword { get; set; } = new Infrastructure.ValidTextInput($"{StringRes.CurrentPassword.ToUpper()}*");

        public ChangePasswordViewModel(IDialogService dialogService, IAwsAuthorizationService awsAuthorizationService)
            : base(dialogService, awsAuthorizationService)
        {
            PageTitle = StringRes.ChangePassword;
        }

        protected override async Task ConfirmAsync()
        {
            if (!Validate())
                return;

            IsLoading = true;
            try
            {
                // The inner try turns any failure from the service call or the close into a
                // generic error toast, while the outer finally still clears the loading state.
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var response = await _awsAuthorizationService.ChangePasswordWithPassword(CurrentPassword.Text, Password.Text);
                        if (response.IsSuccess)
                        {
                            await NavigationService.Close(this, true);
                        }
                        else
                        {
                            // A rejected change is reported against the current-password field,
                            // because that is the input the user is asked to correct.
                            CurrentPassword.ErrorText = response.Error;
                        }
                    }
                    else
                    {
                        _dialogService.ShowToast(StringRes.NoInternetConnection, ToastMessageType.Error);
                        // Returning here still runs the finally block, so the delay and the reset
                        // of IsLoading happen on this path too.
                        return;
                    }
                }
                catch (Exception)
                {
                    _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error);
                }
            }
            finally
            {
                await Task.Delay(100); // HACK - make sure the toast for no internet is visible when the loading is set back to false
                IsLoading = false;
            }
        }

        protected override bool ValidateRequiredFields()
        {
            // The base check runs first, and its result is combined rather than short-circuited,
            // so the base fields and the current-password field can all show their errors at the
            // same time.
            var isValid = base.ValidateRequiredFields();

            if (string.IsNullOrWhiteSpace(CurrentPassword.Text))
            {
                CurrentPassword.ErrorText = StringRes.RequiredField;
                isValid = false;
            }

            return isValid;

        }
    }

}

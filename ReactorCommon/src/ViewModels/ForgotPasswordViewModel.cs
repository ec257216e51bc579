/*
 * Requests a password-reset email. Reset validates the email field, then calls the authorization
 * service with the address in lowercase. On success it sets SignInViewModel's static state to
 * ResetLinkSent and goes back through SignInCommand. A failed response puts its error text under
 * the field, and any exception shows a generic toast.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private ICommand _signInCommand;
        private ICommand _resetCommand;

        private readonly IAwsAuthorizationService _awsAuthorizationService;
        private readonly IDialogService _dialogService;

        public ValidTextInput Email { get; set; } = new ValidTextInput($"{StringRes.Email.ToUpper()}*");

        public ForgotPasswordViewModel(IAwsAuthorizationService awsAuthorizationService,
            IDialogService dialogService)
        {
            _awsAuthorizationService = awsAuthorizationService;
            _dialogService = dialogService;
        }

        public ICommand SignInCommand => _signInCommand ?? (_signInCommand = new MvxCommand(async () =>
        {
            await OnBackPressed();
        }));

        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new MvxCommand(async () =>
        {
            await Reset();
        }));

        private async Task Reset()
        {
            // Invalid input returns before IsLoading is set, so no delay or loading state occurs.
            if (!Validate())
            {
                return;
            }

            IsLoading = true;

            try
            {
                // Lowercased only for the request; validation ran on the text as typed.
                var resetResponse = await _awsAuthorizationService.ResetPassword(Email.Text.ToLower());

                if (resetResponse.IsSuccess)
                {
                    SignInViewModel.CurrentState = SignInViewModel.ScreenState.ResetLinkSent;
                    // Reuses the sign-in command, so going back goes through OnBackPressed.
                    SignInCommand.Execute(null);
                }
                else
                {
                    // The service's error text is shown under the email field, not as a toast.
                    Email.ErrorText = resetResponse.Error;
                }
            }
            catch (Exception)
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error, true);
            }
            finally
            {
                // IsLoading is cleared only after a 100 ms pause, on every path after validation.
                await Task.Delay(100);
                IsLoading = false;
            }
        }

        /// <summary>
        /// Null or blank text gives RequiredField and false; otherwise the result of
        /// ValidateFormatEmail, with InvalidEmailFormat set when it fails. Error text is not
        /// cleared on success here.
        /// </summary>
        public bool Validate()
        {
            var isCorrect = true;

            if (string.IsNullOrWhiteSpace(Email.Text))
            {
                Email.ErrorText = StringRes.RequiredField;
                isCorrect = false;
            }
            else if (!string.IsNullOrWhiteSpace(Email.Text))
            {
                isCorrect = Validators.ValidateFormatEmail(Email.Text);

                if (!isCorrect)
                {
                    Email.ErrorText = StringRes.InvalidEmailFormat;
                }
            }

            return isCorrect;
        }
    }
}

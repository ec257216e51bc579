/*
 * Completes a password reset with a new password. Prepare takes the email and code from an
 * EnterNewPasswordParameter, and the bundle overrides keep both across state restoration.
 * ConfirmAsync checks the fields with the base Validate, then sends email, code and password to
 * the authorization service. Success sets SignInViewModel's static state and pops back to sign-in.
 * An expired code opens the link-expired screen with the email, and other errors show a toast.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{
    public class EnterNewPasswordViewModel : BaseSetupPasswordViewModel
    {
        private string _email;
        private string _confirmationCode;

        public override ValidTextInput Password { get; set; } = new ValidTextInput($"{StringRes.NewPassword.ToUpper()}*");

        public override ValidTextInput ConfirmPassword { get; set; } =
            new ValidTextInput($"{StringRes.ConfirmNewPassword.ToUpper()}*");

        public EnterNewPasswordViewModel(IDialogService dialogService, IAwsAuthorizationService awsAuthorizationService) : base(
            dialogService, awsAuthorizationService)
        {
        }

        /// <summary>
        /// If the parameter is not an EnterNewPasswordParameter, email and code stay null unless
        /// ReloadFromBundle restores them later.
        /// </summary>
        public override void Prepare(object parameter)
        {
            base.Prepare(parameter);

            if (parameter is EnterNewPasswordParameter model)
            {
                _email = model.Email;
                _confirmationCode = model.Code;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Keys come from nameof, so they match the keys ReloadFromBundle reads.
            bundle.Data[nameof(_email)] = _email;
            bundle.Data[nameof(_confirmationCode)] = _confirmationCode;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Relies on SaveStateToBundle having written both keys into this bundle.
            _email = state.Data[nameof(_email)];
            _confirmationCode = state.Data[nameof(_confirmationCode)];
        }

        protected override async Task ConfirmAsync()
        {
            IsLoading = true;

            try
            {
                // When validation fails, nothing is sent, but the finally block still clears
                // IsLoading.
                if (Validate())
                {
                    var result = await _awsAuthorizationService.ChangePasswordWithCode(_email, _confirmationCode,
                        Password.Text);

                    switch (result.ErrorState)
                    {
                        case ErrorState.Success:
                            // Set before popping, so the state is in place when SignInViewModel is
                            // shown again.
                            SignInViewModel.CurrentState = SignInViewModel.ScreenState.PasswordUpdated;
                            await NavigationService.ChangePresentation(
                                new PopToPresentationHint<SignInViewModel>());
                            break;
                        case ErrorState.ExpiredCode:
                            // The email is passed on so the expired-link screen can request a new
                            // reset for the same address.
                            await NavigationService.Navigate<ResetPasswordLinkExpiredViewModel, object>(
                                new ResetPasswordLinkExpiredParameters {Email = _email});
                            break;
                        default:
                            // Any other error state shows the service's own error text.
                            _dialogService.ShowToast(result.Error, ToastMessageType.Error, true);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Every exception, including one thrown during navigation, ends as this generic
                // toast.
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error, true);
            }
            finally
            {
                // IsLoading is cleared only after a 100 ms pause, on every path.
                await Task.Delay(100);
                IsLoading = false;
            }
        }
    }
}

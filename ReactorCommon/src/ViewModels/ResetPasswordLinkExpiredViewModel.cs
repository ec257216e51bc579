/*
 * Handles an expired reset link by resending reset instructions. The email comes from Prepare and
 * survives state restoration through the bundle overrides. ResendInstructionEmail calls
 * ResetPassword with that email. On success it sets SignInViewModel's static state to
 * ResetLinkSent and pops to sign-in; otherwise it shows the error as a toast.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{
    public class ResetPasswordLinkExpiredViewModel : BaseViewModel
    {
        private ICommand _resendInstructionEmailCommand;
        private string _email;

        private readonly IAwsAuthorizationService _awsAuthorizationService;
        private readonly IDialogService _dialogService;

        public ResetPasswordLinkExpiredViewModel(IAwsAuthorizationService awsAuthorizationService, IDialogService dialogService)
        {
            _awsAuthorizationService = awsAuthorizationService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// A parameter of another type leaves _email null unless ReloadFromBundle restores it.
        /// </summary>
        public override void Prepare(object parameter)
        {
            base.Prepare(parameter);

            if (parameter is ResetPasswordLinkExpiredParameters model)
            {
                _email = model.Email;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The nameof key matches the one ReloadFromBundle reads.
            bundle.Data[nameof(_email)] = _email;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _email = state.Data[nameof(_email)];
        }

        public ICommand ResendInstructionEmailCommand => _resendInstructionEmailCommand ?? (_resendInstructionEmailCommand = new MvxCommand(async () =>
        {
            await ResendInstructionEmail();
        }));

        private async Task ResendInstructionEmail()
        {            
            IsLoading = true;

            try
            {
                // The email is sent as received, without validation or lowercasing.
                var resendResponse = await _awsAuthorizationService.ResetPassword(_email);

                if (resendResponse.IsSuccess)
                {
                    // Set before popping, so the state is in place when sign-in shows again.
                    SignInViewModel.CurrentState = SignInViewModel.ScreenState.ResetLinkSent;
                    await NavigationService.ChangePresentation(
                        new PopToPresentationHint<SignInViewModel>());
                }
                else
                {
                    _dialogService.ShowToast(resendResponse.Error, ToastMessageType.Error, true);
                }
            }
            catch (Exception)
            {
                // Any exception becomes the generic server-error toast.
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

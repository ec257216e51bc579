/*
 * Second sign-up step. Prepare receives the SignUpUserModel built by the first step, and
 * ConfirmAsync adds the password and submits the model through the authorization service. On
 * success it logs a sign-up analytics event, marks the sign-in screen as user-just-registered and
 * pops back to it. On failure the service's error, or a service-unavailable text for exceptions,
 * is shown on the password field. Going back to sign in stores the model in SignUpViewModel's
 * static cache so the first step can refill its fields.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Reactor.Common.ViewModels
{
    public class SignUpStep2ViewModel : BaseSetupPasswordViewModel
    {
        private SignUpUserModel _signUpUserModel;
        public override ValidTextInput Password { get; set; } = new ValidTextInput(StringRes.Password.ToUpper() + "*");
        public override ValidTextInput ConfirmPassword { get; set; } = new ValidTextInput(StringRes.ConfirmPassword.ToUpper() + "*");

        public SignUpStep2ViewModel(IDialogService dialogService, IAwsAuthorizationService awsAuthorizationService) : base(dialogService, awsAuthorizationService)
        {
        }

        public override void Prepare(object parameter)
        {
            // Only a Parameter is taken. Any other object leaves the previously set model
            // unchanged.
            if (parameter is Parameter parameters)
            {
                _signUpUserModel = parameters.UserModel;
            }
        }

        protected override async Task ConfirmAsync()
        {
            if (!Validate()) return;

            IsLoading = true;
            try
            {
                // The offline return still passes through finally, so IsLoading is cleared here
                // too.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    _dialogService.ShowToast(StringRes.NoInternetConnection, ToastMessageType.Error);
                    return;
                }

                // This is the same instance held in _signUpUserModel, not a copy, so the password
                // is written into that model as well.
                var userModel = _signUpUserModel;
                userModel.Password = Password.Text;

                var result = await _awsAuthorizationService.SignUp(userModel, CancellationToken.None);
                if (result.ErrorState == ErrorState.Success)
                {
                    Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(
                        AnalyticsEvents.SIGN_UP,
                        new Dictionary<object, object> { { AnalyticsEvents.SIGN_UP_PARAM_METHOD, AnalyticsEvents.SIGN_UP_EMAIL_METHOD } });
                    // The static state is set before the pop, so it is already in place when
                    // SignInViewModel comes back into view.
                    SignInViewModel.CurrentState = SignInViewModel.ScreenState.UserJustRegistered;
                    await NavigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
                }
                else
                {
                    Password.ErrorText = result.Error;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Any exception during submission is reported as service unavailable rather than
                // being rethrown.
                Password.ErrorText = StringRes.ServiceUnavailable;
            }
            finally
            {
                // On every path, including the early returns, IsLoading is cleared 100 ms after
                // the attempt ends.
                await Task.Delay(100);
                IsLoading = false;
            }
        }

        protected override Task NavigateSignIn()
        {
            // The first step's constructor reads this cache, so its fields come back filled.
            SignUpViewModel.SaveCachedSignUpUserModel(_signUpUserModel);
            return base.NavigateSignIn();
        }

        public class Parameter
        {
            public SignUpUserModel UserModel { get; }

            public Parameter(SignUpUserModel signUpUserModel)
            {
                UserModel = signUpUserModel;
            }
        }
    }
}

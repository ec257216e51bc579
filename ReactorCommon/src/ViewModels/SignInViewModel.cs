/*
 * Sign-in screen view-model. Another screen records a pending ScreenState, and for ConfirmRegister
 * the email and code, in static fields through SetParameters before navigating here. When the view
 * appears, the model asks for tracking and push permissions, switches the state to NoInternet if
 * the device is offline, and then shows the message for that state once before resetting it to
 * None. Sign-in validates both fields and hands the credentials to UserSettingsService, then pops
 * to the dashboard; each kind of failure leads to a toast, a resend-confirmation dialog or error
 * text on the email field. Every command first checks that an environment is configured, and a
 * hidden five-tap gesture opens the URL changer.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Xamarin.Essentials;
using IAnalytics = Reactor.Common.Interfaces.IAnalytics;

namespace Reactor.Common.ViewModels
{
    public class SignInViewModel : BaseViewModel
    {
        /// <summary>
        /// Selects which one-time message HandleSignInStatus shows; None shows nothing.
        /// </summary>
        public enum ScreenState
        {
            None = 0,
            UserJustRegistered = 1,
            ResetLinkSent = 2,
            PasswordUpdated = 3,
            NoInternet = 4,

            ConfirmRegister = 5
        }

        private bool _isKeepSignedIn;

        private ICommand _skipCommand;
        private ICommand _signUpCommand;
        private ICommand _signInCommand;
        private ICommand _forgotPasswordCommand;
        private readonly IAwsAuthorizationService _awsAuthorizationService;
        private readonly IDialogService _dialogService;
        private readonly IUserApiService _userApiService;
        private readonly PushNotificationServiceAbstract _pushNotificationService;
        private readonly IAnalytics _analytics;
        private readonly IAppTrackingTransparencyService _appTrackingTransparencyService;
        /// <summary>
        /// Static so values set before navigation survive into the new instance; only
        /// ConfirmRegister reads it, for the email and the confirmation code.
        /// </summary>
        private static SignInParameter _parameter;

        public static ScreenState CurrentState { get; set; }

        public static void SetParameters(ScreenState currentState, SignInParameter parameter)
        {
            _parameter = parameter;
            CurrentState = currentState;
        }


        public ValidTextInput Email { get; set; } = new ValidTextInput(StringRes.Email.ToUpper());

        public ValidTextInput Password { get; set; } = new ValidTextInput(StringRes.Password.ToUpper());

        public SignInViewModel(IAwsAuthorizationService awsAuthorizationService,
                                IDialogService dialogService,
                                IUserApiService userApiService,
                                PushNotificationServiceAbstract pushNotificationService,
                                IAnalytics analytics,
                                IAppTrackingTransparencyService appTrackingTransparencyService)
        {
            _awsAuthorizationService = awsAuthorizationService;
            _dialogService = dialogService;
            _userApiService = userApiService;
            _pushNotificationService = pushNotificationService;
            _analytics = analytics;
            _appTrackingTransparencyService = appTrackingTransparencyService;

            // Stored user settings are cleared every time this model is built, and keep-signed-in
            // starts as true.
            Services.UserSettingsService.Instance.ClearSettings();
            IsKeepSignedIn = true;

            // The result is ignored; the call is made for its error toast when no environment
            // exists.
            CheckHasAnyEnvironment();
        }

        #region URL Changer

        /// <summary>
        /// Counts taps on the hidden trigger within one visit; Start and ViewDisappeared reset it
        /// to zero.
        /// </summary>
        private int _currentCountOfTaps;
        private const int TapsCountToShowUrlChanger = 5;

        private ICommand _showUrlChangerCommand;
        public ICommand ShowUrlChangerCommand
        {
            get
            {
                _showUrlChangerCommand = _showUrlChangerCommand ?? new MvxCommand(() =>
               {
                   _currentCountOfTaps++;
                   // With a threshold of 5, the fifth tap opens the URL changer. Further taps keep
                   // it at 5 or more until the view disappears, so each of them would navigate
                   // again.
                   if (_currentCountOfTaps >= TapsCountToShowUrlChanger)
                   {
                       if (!CheckHasAnyEnvironment())
                           return;

                       NavigationService.Navigate<UrlChangerViewModel>();
                   }
               });
                return _showUrlChangerCommand;
            }
        }

        #endregion


        public async override void ViewAppeared()
        {
            base.ViewAppeared();

            // The tracking prompt is requested only when the platform setting reads "iOS"; the
            // push permission request follows and is awaited before the state is handled.
            if (AppSettings.Instance.Platform == "iOS")
            {
                await _appTrackingTransparencyService.RequestTrackingPermissionIfNeeded();
            }

            await _pushNotificationService.RequestPermissionsOrOpenSettingsIfNeeded();

            // Being offline replaces whatever state was pending, so a pending message such as
            // UserJustRegistered is replaced by the no-internet toast.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                CurrentState = ScreenState.NoInternet;
            }

            HandleSignInStatus();
        }

        public override void Start()
        {
            base.Start();
            _currentCountOfTaps = 0;
        }

        public override void ViewDisappeared()
        {
            _currentCountOfTaps = 0;
        }

        /// <summary>
        /// Shows the message for the current state, then resets it to None so the message does not
        /// repeat on the next appearance. ConfirmRegister is started without being awaited, so the
        /// reset runs while its request is still in flight.
        /// </summary>
        public void HandleSignInStatus()
        {
            switch (CurrentState)
            {
                case ScreenState.UserJustRegistered:
                    _dialogService.ShowAsync(
                        new DialogViewModel(string.Empty,
                            StringRes.PleaseCheckYourEmail, StringRes.OK, "", "", true));
                    break;

                case ScreenState.ResetLinkSent:
                    _dialogService.ShowToast(StringRes.WeSentLinkToReset, ToastMessageType.Success);
                    break;
                case ScreenState.PasswordUpdated:
                    _dialogService.ShowToast(StringRes.YourPasswordWasUpdated, ToastMessageType.Success);
                    break;
                case ScreenState.NoInternet:
                    _dialogService.ShowToast(StringRes.NoInternetConnection, ToastMessageType.Error);
                    break;
                case ScreenState.ConfirmRegister:
                    ConfirmRegister();
                    break;
            }
            CurrentState = ScreenState.None;
        }

        /// <summary>
        /// Sends the stored email and code for confirmation. Success shows the activation toast,
        /// any other error state offers to resend the link under an expired-link title, and an
        /// exception shows a failure toast. In every case, finally clears IsLoading.
        /// </summary>
        private async Task ConfirmRegister()
        {
            try
            {
                IsLoading = true;
                var response = await _userApiService.ConfirmRegister(_parameter.Email, _parameter.Code);

                if (response.ErrorState == ErrorState.Success)
                {
                    _dialogService.ShowToast(StringRes.YourAccountIsActivated, ToastMessageType.Success);
                    return;
                }

                await ResendConfirmation(StringRes.ConfirmationLinkExpired, _parameter.Email);
            }
            catch (Exception)
            {
                _dialogService.ShowToast(StringRes.VerificationFailed, ToastMessageType.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The dialog result is a nullable bool, and only an explicit true resends the code. A
        /// CustomError shows its message and then calls this method again, so the dialog keeps
        /// coming back until the user cancels or a different state returns. An already-confirmed
        /// email gives an error toast, and any other state ends silently.
        /// </summary>
        private async Task ResendConfirmation(string title, string email)
        {
            var result = await _dialogService.ShowAsync(
                new DialogViewModel(title, StringRes.ClickResendConfirmationButton, StringRes.Resend,
                    StringRes.Cancel, "", true));

            if (result != null && result.Value)
            {
                var awsResendResult = await _awsAuthorizationService.ResendConfirmationCode(email);

                switch (awsResendResult.ErrorState)
                {
                    case ErrorState.CustomError:
                        await _dialogService.ShowAsync(
                            new DialogViewModel(StringRes.Alert, awsResendResult.Error,
                                StringRes.OK, "", "", true));
                        await ResendConfirmation(title, email);
                        break;

                    case ErrorState.EmailAlreadyConfirmed:
                        _dialogService.ShowToast(awsResendResult.Error, ToastMessageType.Error);
                        break;
                }
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                // Each command is created on its first get and cached, so bindings always receive
                // the same instance.
                _skipCommand = _skipCommand ?? new MvxCommand(async () => await Skip());
                return _skipCommand;
            }
        }

        public ICommand SignUpCommand
        {
            get
            {
                _signUpCommand = _signUpCommand ?? new MvxCommand(async () => await NavigateToSignUp());
                return _signUpCommand;
            }
        }

        public ICommand SignInCommand
        {
            get
            {
                _signInCommand = _signInCommand ?? new MvxCommand(async () => await SignIn());
                return _signInCommand;
            }
        }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                _forgotPasswordCommand = _forgotPasswordCommand ?? new MvxCommand(async () => await NavigateToForgotPassword());
                return _forgotPasswordCommand;
            }
        }

        public bool IsKeepSignedIn
        {
            get => _isKeepSignedIn;
            set => SetProperty(ref _isKeepSignedIn, value);
        }

        /// <summary>
        /// Asks the user to confirm guest use; cancelling or dismissing the dialog (a null or false
        /// result) leaves everything unchanged.
        /// </summary>
        private async Task Skip()
        {
            if (!CheckHasAnyEnvironment())
                return;

            var result = await _dialogService.ShowAsync(
                new DialogViewModel(string.Empty, StringRes.IfYouUseApplicationAsGuestMessage,
                    StringRes.OK, StringRes.Cancel, "", true));

            if (result != null && result.Value)
            {
                _analytics.LogEvent("SkipSignIn");
                // The skip flag is saved before navigating, so the stored settings already hold it
                // when the dashboard is shown.
                AppSettings.Instance.SkippedSignIn = true;
                AppSettings.Instance.Save();
                await
                    NavigationService.ChangePresentation(
                        new PopToPresentationHint<Galbenix.Reactor.ViewModels.DashboardViewModel>());
            }
        }

        private async Task SignIn()
        {
            if (!CheckHasAnyEnvironment())
                return;

            // Stops before IsLoading is set, so a validation failure never shows the busy state.
            if (!Validate())
                return;

            IsLoading = true;

            try
            {
                // The email is lowercased here and again for the resend path, so both calls use
                // the same address.
                await Services.UserSettingsService.Instance.SignIn(Email.Text.ToLower(), Password.Text, IsKeepSignedIn);
                await NavigationService.ChangePresentation(
                    new PopToPresentationHint<Galbenix.Reactor.ViewModels.DashboardViewModel>(), new CancellationToken());
            }
            catch (NoInternetException ex)
            {
                _dialogService.ShowToast(ex.Message, ToastMessageType.Error);
            }
            catch (NeedConfirmUserException)
            {
                await ResendConfirmation(StringRes.UserEmailNotConfirmed, Email.Text.ToLower());
            }
            catch (Exception ex)
            {
                HandleSignInError(ex.Message);
            }
            finally
            {
                // A short 100 ms pause comes before IsLoading is cleared, on success as well as on
                // failure.
                await Task.Delay(100);
                IsLoading = false;
            }
        }

        /// <summary>
        /// Any unexpected sign-in error is shown under the email field, and stored settings are
        /// cleared again.
        /// </summary>
        private void HandleSignInError(string message)
        {
            Email.ErrorText = message;
            Services.UserSettingsService.Instance.ClearSettings();
        }

        public bool Validate()
        {
            // The non-short-circuit & runs both checks, so each field gets its error text in one
            // pass. For example, with both fields blank, ValidateRequiredFields marks both as
            // required, and ValidateFormatEmail returns false without overwriting the email
            // message.
            return ValidateRequiredFields() & ValidateFormatEmail(Email.Text);
        }

        private bool ValidateRequiredFields()
        {
            var valid = true;

            if (string.IsNullOrWhiteSpace(Email.Text))
            {
                Email.ErrorText = StringRes.RequiredField;
                valid = false;
            }

            if (string.IsNullOrWhiteSpace(Password.Text))
            {
                Password.ErrorText = StringRes.RequiredField;
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// A blank email returns false without setting any text, leaving the required-field message
        /// as it is; only a non-blank, badly formed email gets the format error.
        /// </summary>
        public bool ValidateFormatEmail(string email)
        {
            var emailIsValid = false;

            if (!string.IsNullOrWhiteSpace(email))
            {
                emailIsValid = Helpers.Validators.ValidateFormatEmail(email);

                if (!emailIsValid)
                {
                    Email.ErrorText = StringRes.InvalidEmailFormat;
                }
            }

            return emailIsValid;

        }

        private async Task NavigateToSignUp()
        {
            if (!CheckHasAnyEnvironment())
                return;

            await NavigationService.Navigate<SignUpViewModel>();
        }

        private async Task NavigateToForgotPassword()
        {
            if (!CheckHasAnyEnvironment())
                return;

            await NavigationService.Navigate<ForgotPasswordViewModel>();
        }

        /// <summary>
        /// Returns true when at least one environment is configured; otherwise it shows an error
        /// toast and returns false.
        /// </summary>
        private bool CheckHasAnyEnvironment()
        {
            if (Services.EnvironmentService.Instance.HasAnyEnvironment)
            {
                return true;
            }

            _dialogService.ShowToast(StringRes.CheckYourEnvironmentConfigurations, ToastMessageType.Error);
            return false;
        }
    }
}

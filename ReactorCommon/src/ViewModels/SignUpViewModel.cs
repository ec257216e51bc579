/*
 * First sign-up step. It collects email, first and last name, an optional phone with a country
 * code and a subscription flag, validates them, and hands them to SignUpStep2ViewModel as a
 * SignUpUserModel. A static cached model carries entered values between instances: going back here
 * (or from step 2) saves it, the constructor refills the fields from it, and skipping sign-up
 * clears it. The country code comes from CountryCodeService, defaulting to the entry matching
 * AppSettings.CountryCode or else the first one, and is kept in the state bundle as JSON.
 * Validation runs the local checks first and only then asks the server whether the email exists.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Threading.Tasks;

namespace Reactor.Common.ViewModels
{
    public class SignUpViewModel : BaseViewModel
    {
        private ICommand _skipCommand;
        /// <summary>
        /// Static, so it outlives any one view model instance. The getter is private, so only this
        /// class reads it.
        /// </summary>
        public static SignUpUserModel CachedSignUpUserModel { private get; set; }
        private ICommand _signInCommand;
        private ICommand _proceedCommand;
        private MvxCommand _selectCountryCodeCommand;
        private CountryCodeModel _selectedCountryCodeModel;
        private readonly IDialogService _dialogService;
        private readonly IUserApiService _userApiService;
        private readonly ICognitoApiService _cognitoApiService;
        private readonly IAnalytics _analytics;
        private bool _isEmailSubscription = false;
        public ValidTextInput Email { get; set; } = new ValidTextInput(StringRes.Email.ToUpper() + "*");
        public ValidTextInput FirstName { get; set; } = new ValidTextInput(StringRes.FirstName.ToUpper() + "*", Constants.FirstLastNameMaxLength);
        public ValidTextInput LastName { get; set; } = new ValidTextInput(StringRes.LastName.ToUpper() + "*", Constants.FirstLastNameMaxLength);
        public ValidTextInput Phone { get; set; } = new ValidTextInput(StringRes.Phone.ToUpper(), Constants.PhoneMaxLength);

        public SignUpViewModel(IDialogService dialogService,
            IUserApiService userApiService,
            ICognitoApiService cognitoApiService,
            IAnalytics analytics)
        {
            _dialogService = dialogService;
            _userApiService = userApiService;
            _cognitoApiService = cognitoApiService;
            _analytics = analytics;

            // This runs before Initialize, so a cached country code is already set and the default
            // lookup is skipped.
            ApplyCachedSignUpUserModelIfNecessary();
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            // A country code restored from the cache is kept; only without one is the default
            // loaded.
            if (SelectedCountryCodeModel == null)
            {
                await InitDefaultCountryCode();
            }
            IsLoading = false;

            await base.Initialize();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The model is stored as a JSON string. A null selection is written as "null", which
            // deserializes back to null.
            bundle.Data["_selectedCountryCodeModel"] = JsonConvert.SerializeObject(_selectedCountryCodeModel);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _selectedCountryCodeModel = JsonConvert.DeserializeObject<CountryCodeModel>(state.Data["_selectedCountryCodeModel"]);
        }

        public ICommand SkipCommand => _skipCommand ?? (_skipCommand = new MvxCommand(async () => await Skip()));

        /// <summary>
        /// Signing in goes through OnBackPressed so the entered values are cached first.
        /// </summary>
        public ICommand SignInCommand => _signInCommand ?? (_signInCommand = new MvxCommand(async () => await OnBackPressed()));

        public ICommand ProceedCommand => _proceedCommand ?? (_proceedCommand = new MvxCommand(async () => await Proceed()));

        public ICommand SelectCountryCodeCommand => _selectCountryCodeCommand ?? (_selectCountryCodeCommand = new MvxCommand(async () => await SelectCountryCode()));

        public bool IsEmailSubscription
        {
            get => _isEmailSubscription;
            set => SetProperty(ref _isEmailSubscription, value);
        }

        /// <summary>
        /// With no selected code this yields just "+".
        /// </summary>
        public string SelectedCountryCodeModelDisplay
        {
            get => $"+{SelectedCountryCodeModel?.PhoneCode}";
        }

        public CountryCodeModel SelectedCountryCodeModel
        {
            get => _selectedCountryCodeModel;
            set
            {
                _selectedCountryCodeModel = value;
                RaisePropertyChanged(nameof(SelectedCountryCodeModel));
                RaisePropertyChanged(nameof(SelectedCountryCodeModelDisplay));
            }
        }

        private async Task Skip()
        {
            // ShowAsync gives a nullable bool, and null (dismissed) is treated like declining.
            var skipResult = await _dialogService.ShowAsync(new DialogViewModel(string.Empty, 
                    StringRes.AreYouSureYouWantToSkipSignUp, 
                    StringRes.Skip, 
                    StringRes.BackToSignUp));

            if (skipResult != null && skipResult.Value)
            {
                // ClearEnteredInfo is async void and not awaited. The fields are cleared at once,
                // and they stay cleared even if the next dialog is cancelled. The default country
                // reload and cache reset finish in the background.
                ClearEnteredInfo();
                var dialogResult = await _dialogService.ShowAsync(new DialogViewModel(string.Empty, 
                    StringRes.IfYouUseApplicationAsGuestMessage, 
                    StringRes.OK, 
                    StringRes.Cancel));

                if (dialogResult != null && dialogResult.Value)
                {
                    _analytics.LogEvent("SkipSignUp", null);
                    // The flag is persisted, and TermsOfUseViewModel checks it to go straight to
                    // the dashboard.
                    AppSettings.Instance.SkippedSignIn = true;
                    AppSettings.Instance.Save();
                    await NavigationService.ChangePresentation(new PopToPresentationHint<Galbenix.Reactor.ViewModels.DashboardViewModel>());
                }
            }
        }

        private async Task Proceed()
        {
            // Validate also calls the server, so this await can take a network round trip.
            if (!await Validate())
            {
                return;
            }
            // The email is lowercased and null inputs become empty strings. OnBackPressed builds
            // the model the same way.
            var userModel = new SignUpUserModel
            {
                Email = Email?.Text?.ToLower() ?? string.Empty,
                FirstName = FirstName?.Text ?? string.Empty,
                LastName = LastName?.Text ?? string.Empty,
                CountryCode = SelectedCountryCodeModel,
                PhoneWithoutCode = Phone?.Text ?? string.Empty,
                IsEmailSubscription = IsEmailSubscription
            };

            // SignUpStep2ViewModel.Prepare unpacks this Parameter.
            await NavigationService.Navigate<SignUpStep2ViewModel, object>(new SignUpStep2ViewModel.Parameter(userModel));
        }

        private async Task SelectCountryCode()
        {
            // The loading indicator appears only if the work below lasts over 500 ms. The delayed
            // task sets IsLoading unless it is cancelled first.
            var loadingCancellation = new CancellationTokenSource();
            var loadingTask = Task.Run(async () =>
            {
                await Task.Delay(500, loadingCancellation.Token);
                IsLoading = true;
            });

            try
            {
                // This fetch only checks that codes are available. InitDefaultCountryCode fetches
                // them again itself.
                var countryCodesResult = await CountryCodeService.Instance.GetCountryCodes(CancellationToken.None);
                if (countryCodesResult.IsSuccess)
                {
                    if (SelectedCountryCodeModel == null)
                    {
                        await InitDefaultCountryCode();
                    }

                    // The cast yields null when the picker closes without a Result, so the current
                    // selection is kept.
                    var result = await NavigationService.Navigate<CountryCodesViewModel, object, object>(
                        new CountryCodesViewModel.Parameter(SelectedCountryCodeModel)) as CountryCodesViewModel.Result;

                    if (result != null)
                    {
                        SelectedCountryCodeModel = result.SelectedCountryCode;
                    }
                }
                else
                {
                    _dialogService.ShowToast(countryCodesResult.ToStringError(), ToastMessageType.Error);
                }
            }
            finally
            {
                // The delay is cancelled and its task awaited, so it cannot set IsLoading to true
                // after the line below clears it.
                loadingCancellation.Cancel();
                // WhenAny on the single task waits for it to finish without rethrowing the
                // cancellation from its delay.
                await Task.WhenAny(loadingTask);
                IsLoading = false;
            }
        }

        /// <summary>
        /// Every back navigation caches the current inputs, so reopening the screen restores them.
        /// </summary>
        public override async Task<bool> OnBackPressed()
        {
            SaveCachedSignUpUserModel(new SignUpUserModel
            {
                Email = Email?.Text?.ToLower() ?? string.Empty,
                FirstName = FirstName?.Text ?? string.Empty,
                LastName = LastName?.Text ?? string.Empty,
                CountryCode = SelectedCountryCodeModel,
                PhoneWithoutCode = Phone?.Text ?? string.Empty,
                IsEmailSubscription = IsEmailSubscription
            });

            return await base.OnBackPressed();
        }

        private async Task InitDefaultCountryCode()
        {
            var countryCodesResult = await CountryCodeService.Instance.GetCountryCodes(CancellationToken.None);
            if (countryCodesResult.IsSuccess)
            {
                var code = AppSettings.Instance.CountryCode;
                var codes = countryCodesResult.Result;
                // The code match ignores case: a setting of "us" matches an entry "US". With no
                // match the first code in the list is used.
                var countryCode = codes.FirstOrDefault(c => c.CountryCode.Equals(code, StringComparison.OrdinalIgnoreCase));

                SelectedCountryCodeModel = countryCode ?? codes.First();
            }
            else
            {
                _dialogService.ShowToast(countryCodesResult.ToStringError(), ToastMessageType.Error);
            }
        }

        private void ApplyCachedSignUpUserModelIfNecessary()
        {
            if (CachedSignUpUserModel != null)
            {
                Email.Text = CachedSignUpUserModel.Email;
                FirstName.Text = CachedSignUpUserModel.FirstName;
                LastName.Text = CachedSignUpUserModel.LastName;
                Phone.Text = CachedSignUpUserModel.PhoneWithoutCode;
                SelectedCountryCodeModel = CachedSignUpUserModel.CountryCode;
                IsEmailSubscription = CachedSignUpUserModel.IsEmailSubscription;
            }
        }

        public static void SaveCachedSignUpUserModel(SignUpUserModel signUpUserModel)
        {
            CachedSignUpUserModel = signUpUserModel;
        }

        /// <summary>
        /// Being async void, callers cannot await it. The cache is reset only after the default
        /// country code has been reloaded.
        /// </summary>
        private async void ClearEnteredInfo()
        {
            Email.Text = string.Empty;
            FirstName.Text = string.Empty;
            LastName.Text = string.Empty;
            Phone.Text = string.Empty;
            await InitDefaultCountryCode();
            CachedSignUpUserModel = null;
        }

        public async Task<bool> Validate()
        {
            // The non-short-circuit & runs all three checks, so each failing field gets its error
            // text at once. With an empty email and an empty first name, both are marked. The
            // server check runs only when all three pass.
            if (!(ValidateRequiredFields() & ValidateFormatPhone(Phone.Text) & ValidateFormatEmail(Email.Text)))
            {
                return false;
            }
            
            if(!await ValidateExistEmail())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whitespace-only text counts as missing. Phone is not required here.
        /// </summary>
        private bool ValidateRequiredFields()
        {
            var isValid = true;

            if (string.IsNullOrWhiteSpace(Email.Text))
            {
                Email.ErrorText = StringRes.RequiredField;
                isValid = false;
            }

            if (string.IsNullOrWhiteSpace(FirstName.Text))
            {
                FirstName.ErrorText = StringRes.RequiredField;
                isValid = false;
            }

            if (string.IsNullOrWhiteSpace(LastName.Text))
            {
                LastName.ErrorText = StringRes.RequiredField;
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// An empty phone, or no country code, counts as valid, so the phone stays optional. The
        /// length limit applies to the full string: code "1" and phone "5551234" give "+1-5551234",
        /// ten characters, checked against PhoneMaxLength. Both failure kinds show the same
        /// max-digits message.
        /// </summary>
        public bool ValidateFormatPhone(string phoneWithoutCode)
        {
            var isValid = true;
            if (!string.IsNullOrWhiteSpace(phoneWithoutCode)
                && !string.IsNullOrEmpty(SelectedCountryCodeModel?.PhoneCode))
            {
                var isValidLength = Validators.ValidateMaxLength($"+{SelectedCountryCodeModel.PhoneCode}-{phoneWithoutCode}", Constants.PhoneMaxLength);
                var isValidPhone = Validators.ValidateFormatPhoneWithoutCode(phoneWithoutCode);

                isValid = isValidLength && isValidPhone;

                if (!isValid)
                {
                    Phone.ErrorText = string.Format(StringRes.PhoneShouldBeMaximumDigits, Constants.PhoneMaxLength);
                }
            }

            return isValid;
        }

        public bool ValidateFormatEmail(string email)
        {
            // An empty email returns false without setting an error. ValidateRequiredFields
            // supplies that message.
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(email))
            {
                isValid = Validators.ValidateFormatEmail(email);
                if (!isValid)
                    Email.ErrorText = StringRes.InvalidEmailFormat;
            }

            return isValid;
        }

        /// <summary>
        /// The token is refreshed before the registration lookup, and a refresh failure shows
        /// service unavailable on the email field. An offline lookup shows a toast, and other
        /// lookup errors go onto the email field. Exceptions propagate, but finally still clears
        /// IsLoading.
        /// </summary>
        private async Task<bool> ValidateExistEmail()
        {
            try
            {
                IsLoading = true;
                var tokenResult = await _cognitoApiService.UpdateToken(CancellationToken.None);
                if (tokenResult.ErrorState == ErrorState.Success)
                {
                    var isValid = true;
                    var result = await _userApiService.IsEmailRegistered(Email.Text, CancellationToken.None);
                    if (result.ErrorState == ErrorState.Success)
                    {
                        if (result.Result)
                        {
                            Email.ErrorText = StringRes.UserAlreadyExists;
                            isValid = false;
                        }
                    }
                    else if (result.ErrorState == ErrorState.NoInternet)
                    {
                        _dialogService.ShowToast(result.ToStringError(), ToastMessageType.Error);
                        isValid = false;
                    }
                    else
                    {
                        Email.ErrorText = result.ToStringError();
                        isValid = false;
                    }

                    return isValid;
                }
                else
                {
                    Email.ErrorText = StringRes.ServiceUnavailable;
                    return false;
                }
            }
            finally
            {
                IsLoading = false;
            }

        }
    }
}

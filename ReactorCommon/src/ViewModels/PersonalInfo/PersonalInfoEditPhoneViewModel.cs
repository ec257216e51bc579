/*
 * Edits the user's phone number as a country code picked from a fetched list plus a local number
 * typed into PersonalInfoInput. InitCountryCode fetches the codes, settles the selection and
 * strips the matching "+code-" prefix from the input. Both Initialize and SelectCountryCode run it
 * first and stop if it fails. The selected code model survives state saving as JSON in the bundle.
 * When saving, GetEditedPersonalInfo copies the stored profile and replaces only the country and
 * phone, the phone in "+code-number" form.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using System.Linq;
using System.Threading;
using MvvmCross.Navigation;

namespace Reactor.Common.ViewModels.PersonalInfo
{
    public class PersonalInfoEditPhoneViewModel : PersonalInfoEditViewModel
    {
        public PersonalInfoEditPhoneViewModel(IUserApiService userApiService, IDialogService dialogService) : base(userApiService)
        {
            _dialogService = dialogService;
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            // The country codes must load before base initialization runs.
            if (!await InitCountryCode()) return;
            IsLoading = false;
            await base.Initialize();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The model is stored as a JSON string under the field's name, the key that
            // ReloadFromBundle reads back.
            var serializedModel = JsonConvert.SerializeObject(_selectedCountryCodeModel);
            bundle.Data[nameof(_selectedCountryCodeModel)] = serializedModel;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            var serializedModel = state.Data[nameof(_selectedCountryCodeModel)];
            _selectedCountryCodeModel = JsonConvert.DeserializeObject<CountryCodeModel>(serializedModel);
        }
        private MvxCommand _selectCountryCodeCommand;

        /// <summary>
        /// The async lambda is passed as an Action, so Execute returns at the first await inside
        /// SelectCountryCode.
        /// </summary>
        public ICommand SelectCountryCodeCommand => _selectCountryCodeCommand ?? (_selectCountryCodeCommand = new MvxCommand(async () =>
        {
            await SelectCountryCode();
        }));

        private CountryCodeModel _selectedCountryCodeModel;
        private readonly IDialogService _dialogService;

        public CountryCodeModel SelectedCountryCodeModel
        {
            get => _selectedCountryCodeModel;
            // Both properties are raised because the "+code" display text is derived from the
            // selected model.
            set
            {
                _selectedCountryCodeModel = value;
                RaisePropertyChanged(() => SelectedCountryCodeModel);
                RaisePropertyChanged(() => SelectedCountryCodeModelDisplay);
            }
        }

        /// <summary>
        /// PhoneCode 44 with input "7700" gives "+44-7700"; with no selection it gives "+-7700".
        /// </summary>
        private string FullFormatPhone => $"+{SelectedCountryCodeModel?.PhoneCode}-{PersonalInfoInput.Text}";

        private async Task<bool> InitCountryCode()
        {
            // CancellationToken.None means this fetch cannot be cancelled by the page.
            var countryCodeQuery = await CountryCodeService.Instance.GetCountryCodes(CancellationToken.None);
            if (!countryCodeQuery.IsSuccess)
            {
                // The failure is reported as a toast, and false tells the callers to stop.
                _dialogService.ShowToast(countryCodeQuery.ToStringError(), ToastMessageType.Error, true);
                return false;
            }

            // The account's saved country code is used only to find a default selection.
            var code = UserSettingsService.Instance.PersonalInfo.Country;
            var list = countryCodeQuery.Result;
            // A country already chosen stays. Otherwise the account's country code is matched
            // ignoring case; with no match the first list entry is used, and an empty list makes
            // First throw.
            var currentAccountCountry = list.FirstOrDefault(c =>
                c.CountryCode.Equals(
                    code,
                    StringComparison.OrdinalIgnoreCase));

            SelectedCountryCodeModel = SelectedCountryCodeModel ?? currentAccountCountry ?? list.First();
            // Leaves just the local number in the input, for example "+44-7700" becomes "7700"
            // when the code is 44.
            PersonalInfoInput.Text = RemoveCodeFromPhone();

            return true;
        }

        public override bool Validate()
        {
            // The length limit applies to the full string including "+", code and dash,
            // while the error message also quotes it.
            var isValidLength = Validators.ValidateMaxLength(FullFormatPhone, Constants.PhoneMaxLength);
            // The digit format check covers only the local part typed by the user.
            var isValidDigit = Validators.ValidateFormatPhoneWithoutCode(PersonalInfoInput.Text);

            var isValid = isValidLength && isValidDigit;

            if (!isValid)
            {
                // The same message is shown whichever of the two checks failed.
                PersonalInfoInput.ErrorText = string.Format(StringRes.PhoneShouldBeMaximumDigits, Constants.PhoneMaxLength);
            }

            return isValid;
        }

        /// <summary>
        /// With no selection this yields just "+".
        /// </summary>
        public string SelectedCountryCodeModelDisplay => "+" + SelectedCountryCodeModel?.PhoneCode;

        private async Task SelectCountryCode()
        {
            // IsLoading is set only if the work outlasts 500 ms; cancelling earlier makes
            // Task.Delay throw, so the flag is never set.
            var loadingCancellation = new CancellationTokenSource();
            var loadingTask = Task.Run(async () =>
           {
               await Task.Delay(500, loadingCancellation.Token);
               IsLoading = true;
           });
            try
            {
                // This refetches the codes each time; if that fails, the code list page is not
                // opened.
                if (await InitCountryCode())
                {
                    // Waits for the code list page to close; a result that is not a
                    // CountryCodesViewModel.Result, such as null, leaves the selection unchanged.
                    var result = await NavigationService.Navigate<CountryCodesViewModel, object, object>(new CountryCodesViewModel.Parameter(SelectedCountryCodeModel)) as CountryCodesViewModel.Result;
                    if (result == null) return;
                    SelectedCountryCodeModel = result.SelectedCountryCode;
                }
            }
            finally
            {
                // The delay is cancelled and its task awaited, so it cannot set IsLoading back to
                // true after it is cleared here.
                loadingCancellation.Cancel();
                // WhenAny completes with the delay task without rethrowing its cancellation
                // exception.
                await Task.WhenAny(loadingTask);
                IsLoading = false;
            }
        }

        protected override Models.User.PersonalInfo GetEditedPersonalInfo()
        {
            // Every field except the country code and the phone is taken from the stored profile.
            return new Models.User.PersonalInfo(
                UserSettingsService.Instance.PersonalInfo.Id,
                 UserSettingsService.Instance.PersonalInfo.Email,
                 UserSettingsService.Instance.PersonalInfo.FirstName,
                 UserSettingsService.Instance.PersonalInfo.LastName,
                 UserSettingsService.Instance.PersonalInfo.Language,
                 SelectedCountryCodeModel?.CountryCode,
                 FullFormatPhone,
                 UserSettingsService.Instance.PersonalInfo.ActiveCompanyProfileId,
                UserSettingsService.Instance.PersonalInfo.IsEmailSubscription
            );
        }

        private string RemoveCodeFromPhone()
        {
            var phone = PersonalInfoInput.Text;
            var removingText = $"+{SelectedCountryCodeModel?.PhoneCode}-";
            // Ordinal, case-insensitive search that removes the first match wherever it occurs;
            // text without the prefix is returned unchanged.
            var index = phone.IndexOf(removingText, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? phone : phone.Remove(index, removingText.Length);
        }
    }
}

/*
 * Personal-info tab that lists the user's fields from the cached settings and handles taps on
 * them. UpdateTabData rebuilds the rows from UserSettingsService.Instance.PersonalInfo.
 * EditPersonalInfoCommand opens an edit screen for text rows, with a separate one for Phone, and
 * rebuilds the rows after a successful save. A tap on the boolean row instead sends the flipped
 * subscription flag straight to the API. Both paths need an internet connection and stop with a
 * toast without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.User;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Xamarin.Essentials;

namespace Reactor.Common.ViewModels
{
    public class PersonalInfoTabViewModel : BasePersonalInfoTabViewModel
    {
        #region Fields
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserApiService _userApiService;
        private readonly IDialogService _dialogService;

        private MvxCommand<BasePersonalInfoItemViewModel> _editPersonalInfoCommand;
        #endregion

        #region Properties
        public MvxObservableCollection<BasePersonalInfoItemViewModel> PersonalInfoSource { get; } = new MvxObservableCollection<BasePersonalInfoItemViewModel>();
        #endregion

        #region Ctor

        public PersonalInfoTabViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            // The API and dialog services come from the IoC container rather than the constructor.
            _userApiService = MvvmCross.Mvx.IoCProvider.Resolve<IUserApiService>();
            _dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

            Title = StringRes.PersonalInfo.ToUpper();
        }

        #endregion

        #region Methods
        public override Task UpdateTabData()
        {
            // Rows are built from cached data right away, but the collection replacement is only
            // posted to the main thread.
            UpdatePersonalInfo();

            return base.UpdateTabData();
        }

        public IMvxCommand EditPersonalInfoCommand
            => _editPersonalInfoCommand
            ?? (_editPersonalInfoCommand = new MvxCommand<BasePersonalInfoItemViewModel>(async model => await ShowPersonalInfoEdit(model)));

        public async Task ShowPersonalInfoEdit(BasePersonalInfoItemViewModel model)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                _dialogService.ShowToast(StringRes.NoInternetConnection, ToastMessageType.Error);
                return;
            }

            if (model is PersonalInfoItemViewModel personalInfoItem)
            {
                // Non-editable rows, such as Email, ignore taps.
                if (!personalInfoItem.IsEditable)
                {
                    return;
                }

                object result;

                // Phone rows use the dedicated phone editor, and both editors receive the same
                // Parameter type.
                if (model.PersonalInfoType == PersonalInfoType.Phone)
                {
                    result = await _navigationService.Navigate<PersonalInfo.PersonalInfoEditPhoneViewModel, object, object>(new PersonalInfoEditViewModel.Parameter(personalInfoItem));
                }
                else
                {
                    result = await _navigationService.Navigate<PersonalInfoEditViewModel, object, object>(new PersonalInfoEditViewModel.Parameter(personalInfoItem));
                }

                // Any result other than a successful PersonalInfoEditViewModel.Result leaves the
                // rows unchanged.
                if (result != null && result is PersonalInfoEditViewModel.Result update && update.IsSuccess)
                {
                    UpdatePersonalInfo();
                }
            }
            else if (model is BooleanPersonalInfoItemViewModel booleanInfoItem)
            {
                try
                {
                    IsLoading = true;

                    // The request carries the opposite of the row's current value, and the row
                    // itself is flipped only after the API succeeds.
                    var personalInfo = GetEditedPersonalInfo();

                    var result = await _userApiService.UpdatePersonalInfo(personalInfo);

                    if (result.IsSuccess)
                    {
                        // Example: a row showing true sends false, and on success the row becomes
                        // false to match what was saved.
                        booleanInfoItem.Value = !booleanInfoItem.Value;

                        var newPersonalInfo = result.Result;

                        UserSettingsService.Instance.SavePersonalInfo(newPersonalInfo);
                    }
                    else
                    {
                        throw new Exception(result.ToStringError());
                    }
                }
                catch (Exception ex)
                {
                    // Failures show a dialog and leave the toggle at its old value.
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, ex.Message, StringRes.TryAgain, ""));
                }
                finally
                {
                    await Task.Delay(100);

                    IsLoading = false;
                }
            }
        }

        private void UpdatePersonalInfo()
        {
            var personalInfo = UserSettingsService.Instance.PersonalInfo;

            // Email is required but not editable, first and last name share one length limit, and
            // Phone is optional.
            var innerPersonalInfoItems = new List<BasePersonalInfoItemViewModel>
            {
                new PersonalInfoItemViewModel(StringRes.Email, personalInfo.Email, PersonalInfoType.Email, true, false),
                new PersonalInfoItemViewModel(StringRes.FirstName, personalInfo.FirstName, PersonalInfoType.FirstName, true, true, Constants.FirstLastNameMaxLength),
                new PersonalInfoItemViewModel(StringRes.LastName, personalInfo.LastName, PersonalInfoType.LastName, true, true, Constants.FirstLastNameMaxLength),
                new PersonalInfoItemViewModel(StringRes.Phone, personalInfo.Phone, PersonalInfoType.Phone, false, true, Constants.PhoneMaxLength),
                new BooleanPersonalInfoItemViewModel(StringRes.ReceiveGalbenixNews, personalInfo.IsEmailSubscription, PersonalInfoType.ReceiveEmail)
            };

            // Collection changes notify bound views, so the replacement is marshalled to the main
            // thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                PersonalInfoSource.ReplaceWith(innerPersonalInfoItems);
            });
        }

        protected virtual Reactor.Common.Models.User.PersonalInfo GetEditedPersonalInfo()
        {
            // Every field is copied from the cached info except the subscription flag, which is
            // the negation of the ReceiveEmail row. First throws if no row of that type is in the
            // collection yet, and the cast expects that row to be a
            // BooleanPersonalInfoItemViewModel.
            return new Reactor.Common.Models.User.PersonalInfo(
                   UserSettingsService.Instance.PersonalInfo.Id,
                   UserSettingsService.Instance.PersonalInfo.Email,
                   UserSettingsService.Instance.PersonalInfo.FirstName,
                   UserSettingsService.Instance.PersonalInfo.LastName,
                   UserSettingsService.Instance.PersonalInfo.Language,
                   UserSettingsService.Instance.PersonalInfo.Country,
                   UserSettingsService.Instance.PersonalInfo.Phone,
                   UserSettingsService.Instance.PersonalInfo.ActiveCompanyProfileId,
                   !((BooleanPersonalInfoItemViewModel)PersonalInfoSource.First(x => x.PersonalInfoType == PersonalInfoType.ReceiveEmail)).Value);
        }
        #endregion
    }
}

/*
 * Edits one text field of the user's personal info and saves it. Prepare receives the row to edit
 * and builds the input from that row's title, length limit and current value. SaveCommand then
 * validates the input and builds a full PersonalInfo from the cached settings, replacing only the
 * edited name. It sends that to the API, caches the server's reply and closes with a success
 * Result. Any failure is shown as the input's error text, and the screen stays open.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.User;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.ViewModels
{
    public class PersonalInfoEditViewModel : BaseViewModel
    {
        protected readonly IUserApiService _userApiService;

        protected MvxCommand _saveCommand;
        /// <summary>
        /// Whether an empty or whitespace-only value is rejected; copied from the row in Prepare.
        /// </summary>
        protected bool _required;
        /// <summary>
        /// Selects which field GetEditedPersonalInfo overwrites with the input text.
        /// </summary>
        protected PersonalInfoType _personalInfoType;

        #region Properties
        public ValidTextInput PersonalInfoInput { get; private set; } = new ValidTextInput(string.Empty);
        #endregion

        public PersonalInfoEditViewModel(IUserApiService userApiService)
        {
            _userApiService = userApiService;

            PageTitle = StringRes.PersonalInfo;
        }

        #region Methods      
        public override void Prepare(object parameter)
        {
            // Any other parameter type keeps the empty default input, with _required false and
            // _personalInfoType at its default.
            if (parameter is Parameter editParameter)
            {
                PersonalInfoInput = new ValidTextInput(editParameter.Model.Title, editParameter.Model.MaxLength)
                {
                    Text = editParameter.Model.Value
                };
                // The property's private setter raises no notification, so bindings are told about
                // the new instance explicitly.
                RaisePropertyChanged(nameof(PersonalInfoInput));

                _required = editParameter.Model.Required;
                _personalInfoType = editParameter.Model.PersonalInfoType;                
            }
        }

        public MvxCommand SaveCommand
            => _saveCommand
            ?? (_saveCommand = new MvxCommand(async () => await Save()));

        private async Task Save()
        {
            if (Validate())
            {
                var editedPersonalInfo = GetEditedPersonalInfo();

                try
                {
                    IsLoading = true;

                    var result = await _userApiService.UpdatePersonalInfo(editedPersonalInfo, CancellationToken.None);

                    if (result.IsSuccess)
                    {
                        var newPersonalInfo = result.Result;

                        UserSettingsService.Instance.SavePersonalInfo(newPersonalInfo);

                        // The caller's Navigate awaits this Result, and PersonalInfoTabViewModel
                        // rebuilds its rows only when IsSuccess is true.
                        await NavigationService.Close(this, new Result(true));
                    }
                    else
                    {
                        // Routes API errors into the same catch, so they also appear under the
                        // input.
                        throw new Exception(result.ToStringError());
                    }
                }
                catch (Exception ex)
                {
                    PersonalInfoInput.ErrorText = ex.Message;
                }
                finally
                {
                    await Task.Delay(100);

                    IsLoading = false;
                }
            }
        }

        protected virtual Reactor.Common.Models.User.PersonalInfo GetEditedPersonalInfo()
        {
            // Only FirstName and LastName are taken from the input. For any other type, such as
            // Phone, this method copies every field unchanged from the cached info.
            return new Reactor.Common.Models.User.PersonalInfo(
                UserSettingsService.Instance.PersonalInfo.Id,
                UserSettingsService.Instance.PersonalInfo.Email,
                _personalInfoType == PersonalInfoType.FirstName ? PersonalInfoInput.Text : UserSettingsService.Instance.PersonalInfo.FirstName,
                _personalInfoType == PersonalInfoType.LastName ? PersonalInfoInput.Text : UserSettingsService.Instance.PersonalInfo.LastName,
                UserSettingsService.Instance.PersonalInfo.Language,
                UserSettingsService.Instance.PersonalInfo.Country,
                UserSettingsService.Instance.PersonalInfo.Phone,
                UserSettingsService.Instance.PersonalInfo.ActiveCompanyProfileId,
                UserSettingsService.Instance.PersonalInfo.IsEmailSubscription);
        }

        public virtual bool Validate()
        {
            // Example: a required field containing only spaces fails, while an optional field
            // passes even when empty.
            if (_required && string.IsNullOrWhiteSpace(PersonalInfoInput.Text))
            {
                PersonalInfoInput.ErrorText = StringRes.RequiredField;

                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Classes
        public class Parameter
        {
            public PersonalInfoItemViewModel Model { get; }

            public Parameter(PersonalInfoItemViewModel model)
            {
                Model = model;
            }
        }

        /// <summary>
        /// Returned through NavigationService.Close, and in this class it is created only after a
        /// successful save.
        /// </summary>
        public class Result
        {
            public bool IsSuccess { get; }

            public Result(bool isSuccess)
            {
                IsSuccess = isSuccess;
            }
        }
        #endregion
    }
}

/*
 * Shows the account menu and runs the chosen action. The constructor builds ActionsSource once
 * from the sign-in state, so the list does not change while the view model lives. Signed-in users
 * get company, personal info, change password and sign out; everyone else gets only sign in.
 * Selecting an item goes through SelectActionTypeCommand, which closes this view model before
 * acting on the item's type.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Helpers;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class AccountActionsViewModel : BaseViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly UserSettingsService _userSettingsService;
        private ICommand _selectActionTypeCommand;

        public AccountActionsViewModel(IDialogService dialogService, UserSettingsService userSettingsService)
        {
            _dialogService = dialogService;
            _userSettingsService = userSettingsService;

            ActionsSource = new List<AccountActionsItemViewModel>();
            if (_userSettingsService.IsSignIned)
            {
                var personalInfo = _userSettingsService.PersonalInfo;
                // With no active company, the first row invites the user to create one; selecting
                // it then opens the web flow instead of the company picker.
                var companyName = _userSettingsService.HasActiveCompany
                    ? _userSettingsService.ActiveCompanyProfile.CompanyName
                    : StringRes.CreateCompany;
                ActionsSource.Add(new AccountActionsItemViewModel(AccountActionType.Company, companyName));
                // This is the only row given a subtitle (the email), so HasSubtitle is true only
                // here.
                ActionsSource.Add(new AccountActionsItemViewModel(AccountActionType.PersonalInfo, $"{personalInfo.FirstName} {personalInfo.LastName}", personalInfo.Email));
                ActionsSource.Add(new AccountActionsItemViewModel(AccountActionType.ChangePassword, StringRes.ChangePassword));
                ActionsSource.Add(new AccountActionsItemViewModel(AccountActionType.SignOut, StringRes.SignOut));
            }
            else
            {
                ActionsSource.Add(new AccountActionsItemViewModel(AccountActionType.SignIn, StringRes.SignIn));
            }
        }
        public List<AccountActionsItemViewModel> ActionsSource { get; }

        /// <summary>
        /// The command is created on first read and then reused, so bindings see the same instance
        /// each time.
        /// </summary>
        public ICommand SelectActionTypeCommand => _selectActionTypeCommand ??= new MvxCommand<AccountActionsItemViewModel>(SelectActionType);

        private async void SelectActionType(AccountActionsItemViewModel itemViewModel)
        {
            // Close is started without being awaited, ahead of every branch, including action
            // types that have no case.
            NavigationService.Close(this);
            switch (itemViewModel.ActionType)
            {
                case AccountActionType.ChangePassword:
                    // The password screen returns an object. Only a boxed true shows the success
                    // toast; null, false or any other value shows nothing.
                    var result = await NavigationService.Navigate<ChangePasswordViewModel, object>();
                    if (result is bool resultBool && resultBool)
                    {
                        _dialogService.ShowToast(StringRes.YourPasswordWasUpdated, ToastMessageType.Success, true);
                    }
                    break;
                case AccountActionType.SignOut:
                    // Settings are cleared before the navigation stack is popped back to sign-in.
                    _userSettingsService.ClearSettings();
                    await NavigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
                    break;
                case AccountActionType.SignIn:
                    await NavigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
                    break;
                case AccountActionType.Company:
                    if (_userSettingsService.HasActiveCompany)
                    {
                        await NavigationService.Navigate<SelectCompanyViewModel>();
                    }
                    else
                    {
                        await WebNavigationHelper.NavigateToCreateCompany(_userSettingsService);
                    }
                    break;
                case AccountActionType.PersonalInfo:
                    await NavigationService.Navigate<PersonalInfoViewModel>();
                    break;
            }
        }
    }

    public class AccountActionsItemViewModel : MvxNotifyPropertyChanged
    {
        public AccountActionsItemViewModel(AccountActionType type, string title, string subtitle = null, bool isItalicFontStyle = false)
        {
            ActionType = type;
            Title = title;
            Subtitle = subtitle;
            IsItalicFontStyle = isItalicFontStyle;
        }

        public AccountActionType ActionType { get; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        /// <summary>
        /// Every row except sign out shows a navigation arrow.
        /// </summary>
        public bool HasArrow => ActionType != AccountActionType.SignOut;

        public bool HasSubtitle => !string.IsNullOrEmpty(Subtitle);

        /// <summary>
        /// Each row built in this file leaves this at its default of false.
        /// </summary>
        public bool IsItalicFontStyle { get; }
    }
}

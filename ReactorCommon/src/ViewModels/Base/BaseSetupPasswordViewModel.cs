/*
 * Base for password setup screens. The constructor builds four password rules and re-checks each
 * one whenever the Password text changes, so each rule's IsValid follows the live text. Validate
 * runs the field checks in a fixed order and stops at the first failure, setting an error message
 * on the field at fault. Subclasses supply the two input fields and the confirm action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;

namespace Reactor.Common.ViewModels.Base
{
    public abstract class BaseSetupPasswordViewModel : BaseViewModel
    {
        protected ICommand _signInCommand;
        protected ICommand _confirmCommand;
        protected readonly IDialogService _dialogService;
        protected readonly IAwsAuthorizationService _awsAuthorizationService;
        
        public BaseSetupPasswordViewModel(IDialogService dialogService, IAwsAuthorizationService awsAuthorizationService)
        {
            _dialogService = dialogService;
            _awsAuthorizationService = awsAuthorizationService;

            ConditionsSource = new List<PasswordConditionViewModel>
            {
                new MinimumCharactersPasswordCondition(StringRes.Minimum8characters, 8),
                new LowercasePasswordCondition(StringRes.Lowercase),
                new UppercasePasswordCondition(StringRes.Uppercase),
                new NumberPasswordCondition(StringRes.Numbers)
            };

            // Password is abstract and is read here, inside the base constructor, before a derived
            // constructor body runs. A derived class must make it non-null through a field
            // initializer, or this line throws. Only the instance present now is subscribed; a
            // later replacement loses rule validation.
            Password.PropertyChanged += (sender, args) =>
            {
                if (sender is ValidTextInput password && args.PropertyName == nameof(password.Text))
                {
                    foreach (var condition in ConditionsSource)
                    {
                        condition.Validate(password.Text);
                    }
                }
            };
        }

        public ICommand SignInCommand => _signInCommand ??= new MvxCommand(async () => await NavigateSignIn());

        public ICommand ConfirmCommand => _confirmCommand ??= new MvxCommand(async () => await ConfirmAsync());

        public abstract ValidTextInput Password { get; set; }
        
        public abstract ValidTextInput ConfirmPassword { get; set; }

        public List<PasswordConditionViewModel> ConditionsSource { get; }

        protected abstract Task ConfirmAsync();

        protected virtual async Task NavigateSignIn()
        {
            await NavigationService.ChangePresentation(new PopToPresentationHint<SignInViewModel>());
        }

        /// <summary>
        /// The checks run in order: required password, format, required confirmation, match. Only
        /// the first failing check sets an error. Example: an empty password sets RequiredField and
        /// stops, leaving ConfirmPassword untouched. Earlier ErrorText values are not cleared here.
        /// </summary>
        public virtual bool Validate()
        {
            if (!ValidateRequiredFields())
                return false;

            if (!ValidateFormatPassword())
                return false;

            if (!ValidateRequiredConfirmPassword())
                return false;

            if (!ValidateSimilarityPasswords(Password.Text, ConfirmPassword.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Whitespace-only text counts as missing. The method is virtual, so subclasses can add
        /// more required fields.
        /// </summary>
        protected virtual bool ValidateRequiredFields()
        {
            bool isValid = true;

            if (string.IsNullOrWhiteSpace(Password.Text))
            {
                Password.ErrorText = StringRes.RequiredField;
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Relies on the rule flags that the PropertyChanged handler computed from the text, not on
        /// the text itself.
        /// </summary>
        protected bool ValidateFormatPassword()
        {
            bool isValid = true;

            if (ConditionsSource.Any(c => !c.IsValid))
            {
                Password.ErrorText = StringRes.InvalidPasswordFormat;
                isValid = false;
            }

            return isValid;
        }

        protected bool ValidateRequiredConfirmPassword()
        {
            bool isValid = true;

            if (string.IsNullOrWhiteSpace(ConfirmPassword.Text))
            {
                ConfirmPassword.ErrorText = StringRes.RequiredField;
                
                isValid = false;
            }

            return isValid;
        }

        protected bool ValidateSimilarityPasswords(string password, string confirmPassword)
        {
            bool isValid = true;
            // The comparison is ordinal and case-sensitive, and two nulls count as equal.
            if (!string.Equals(password, confirmPassword))
            {
                ConfirmPassword.ErrorText = StringRes.PasswordsDoNotMatch;
                
                isValid = false;
            }

            return isValid;
        }
    }
}

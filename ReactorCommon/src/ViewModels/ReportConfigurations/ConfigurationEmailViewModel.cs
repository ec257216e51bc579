/*
 * Collects one email address and returns it to the caller in a Result. Prepare sets the title,
 * initial address, custom error text and whether a value is required; DoneCommand runs Save, which
 * closes the screen only when ValidateEmail passes and otherwise leaves EmailError set for the
 * view.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Reactor.Common.Helpers;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationEmailViewModel : BaseViewModel
    {
        private MvxCommand _doneCommand;
        private string _email, _emailError, _validationMessage;
        private bool _required;

        public class Parameter
        {
            public string Email { get; }
            public string Title { get; }
            public string ValidationMessage { get; }
            public bool Required { get; }

            public Parameter(string title, string validationMessage, bool required, string email = null)
            {
                Title = title;
                ValidationMessage = validationMessage;
                Required = required;
                Email = email;
            }
        }

        public class Result
        {
            public string Email { get; }

            public Result(string email)
            {
                Email = email;
            }
        }

        public MvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Save));

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                // Any edit clears the previous error, so the message shows only until the user
                // types again.
                EmailError = string.Empty;
            }
        }

        public string EmailPlaceholder => "name@example.com";

        public string EmailError
        {
            get => _emailError;
            set => SetProperty(ref _emailError, value);
        }

        private async void Save()
        {
            if (ValidateEmail())
            {
                await NavigationService.Close(this, new Result(Email));
            }
        }

        public bool ValidateEmail()
        {
            // For blank input, a required field gets the required-field error; a field that is not
            // required falls through and returns true, so an empty or null address is returned.
            if (_required && string.IsNullOrWhiteSpace(Email))
            {
                EmailError = StringRes.RequiredField;
                return false;
            }
            else if (!string.IsNullOrWhiteSpace(Email) || _required)
            {
                // Reached only for non-blank input, since the required blank case returned above;
                // a custom validation message, when given, replaces the default format error.
                if (!Validators.ValidateFormatEmail(Email))
                {
                    EmailError = string.IsNullOrEmpty(_validationMessage) ? StringRes.InvalidEmailFormat : _validationMessage;
                    return false;
                }
            }

            return true;
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter param)
            {
                PageTitle = param.Title;
                // Assigned through the setter, so it also clears EmailError.
                Email = param.Email;
                _validationMessage = param.ValidationMessage;
                _required = param.Required;
            }
        }
    }
}

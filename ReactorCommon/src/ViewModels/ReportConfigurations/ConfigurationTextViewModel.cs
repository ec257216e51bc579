/*
 * A page for editing a single text value. Prepare takes a Parameter with a title, initial text, a
 * pattern with its message, and a required flag. DoneCommand validates the text and, if it passes,
 * closes the page with the text wrapped in a Result. Validation failures are shown through
 * TextError, which any edit clears.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Reactor.Common.Helpers;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationTextViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation input. Text is optional and defaults to null.
        /// </summary>
        public class Parameter
        {
            public string Text { get; }
            public string Title { get; }
            public string RegularExpression { get; }
            public string ValidationMessage { get; }
            public bool Required { get; }

            public Parameter(string title, string regularExpression, string validationMessage, bool required, string text = null)
            {
                Title = title;
                RegularExpression = regularExpression;
                ValidationMessage = validationMessage;
                Required = required;
                Text = text;
            }
        }

        /// <summary>
        /// Returned to the caller when the page closes after a successful Done.
        /// </summary>
        public class Result
        {
            public string Text { get; }

            public Result(string text)
            {
                Text = text;
            }
        }

        private MvxCommand _doneCommand;

        public MvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Save));
        private string _text;

        public string Text
        {
            get { return _text; }
            // Every change clears the error, including the initial text set in Prepare.
            set
            {
                SetProperty(ref _text, value);
                TextError = string.Empty;
            }
        }

        private string _textError;

        public string TextError
        {
            get { return _textError; }
            set { SetProperty(ref _textError, value); }
        }

        /// <summary>
        /// Default to empty until Prepare overwrites them with the parameter's values.
        /// </summary>
        public string _regularExpression = string.Empty;
        public string _validationMessage = string.Empty;
        private bool _required;

        /// <summary>
        /// If validation fails, the page stays open with TextError set.
        /// </summary>
        private async void Save()
        {
            if (!Validate())
                return;
            await NavigationService.Close(this, new Result(Text));
        }

        public bool Validate()
        {
            // Whitespace-only text counts as empty when the field is required.
            if (_required && string.IsNullOrWhiteSpace(Text))
            {
                TextError = StringRes.RequiredField;
                return false;
            }
            // An empty or null pattern skips the pattern check, so any text passes when only
            // Required is set. A null text (no default, nothing typed) is matched as empty.
            if (!string.IsNullOrEmpty(_regularExpression) && !Validators.ValidateRegex(Text ?? string.Empty, _regularExpression))
            {
                TextError = _validationMessage;
                return false;
            }
            return true;
        }


        public override void Prepare(object parameter)
        {
            // Any other parameter is ignored, leaving an empty pattern and no requirement, so
            // every text passes validation.
            if (parameter is Parameter configurationTextFieldModel)
            {
                PageTitle = configurationTextFieldModel.Title;
                Text = configurationTextFieldModel.Text;
                _regularExpression = configurationTextFieldModel.RegularExpression;
                _validationMessage = configurationTextFieldModel.ValidationMessage;
                _required = configurationTextFieldModel.Required;
            }
        }
    }
}

/*
 * Bindable text field holding a hint, an optional maximum length, error text and a validity flag.
 * IsValid follows ErrorText, so blank error text means the field is valid.
 */
using MvvmCross.ViewModels;

namespace Reactor.Common.Infrastructure
{
    public class ValidTextInput : MvxNotifyPropertyChanged
    {
        private string _text;
        private string _errorText;
        private bool _isValid;

        public ValidTextInput(string hint)
        {
            Hint = hint;
            IsValid = true;
        }

        public ValidTextInput(string hint, int? maxLength)
            : this(hint)
        {
            MaxLength = maxLength;
        }

        public string Text
        {
            get => _text;
            set
            {
                SetProperty(ref _text, value);
                // Any edit clears the previous error, so the field shows as valid until it is
                // checked again.
                ErrorText = string.Empty;
            }
        }

        public string Hint { get; }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged(() => IsValid);
            }
        }

        public string ErrorText
        {
            get => _errorText;
            set
            {
                SetProperty(ref _errorText, value);
                // Whitespace-only error text counts as no error.
                IsValid = string.IsNullOrWhiteSpace(_errorText);
            }
        }

        public int? MaxLength { get; }
    }
}

/*
 * Password rule view-models: each subclass checks one trait of a password through the shared
 * Validators helpers, stores the outcome in IsValid and returns it. IsValid raises
 * property-changed notification, so a bound view showing ConditionText can update each rule's
 * state as the password is re-validated. ConditionText is fixed at construction and only the
 * rule's own Validate changes IsValid.
 */
using MvvmCross.ViewModels;
using Reactor.Common.Helpers;

namespace Reactor.Common.ViewModels
{
    public abstract class PasswordConditionViewModel : MvxNotifyPropertyChanged
    {
        private bool _isValid;

        public string ConditionText { get; }

        public bool IsValid
        {
            get => _isValid;
            // The setter is protected so that only a rule's Validate writes the flag; SetProperty
            // raises the change notification only when the stored value actually differs.
            protected set => SetProperty(ref _isValid, value);
        }

        protected PasswordConditionViewModel(string conditionText)
        {
            ConditionText = conditionText;
        }

        /// <summary>
        /// Subclasses set IsValid and return that same value, so callers can either bind to the
        /// flag or combine the returned results.
        /// </summary>
        public abstract bool Validate(string password);
    }

    public class LowercasePasswordCondition : PasswordConditionViewModel
    {
        public LowercasePasswordCondition(string conditionText) : base(conditionText)
        {

        }

        public override bool Validate(string password)
        {
            IsValid = Validators.HasLowercase(password);
            return IsValid;
        }
    }

    public class UppercasePasswordCondition : PasswordConditionViewModel
    {

        public UppercasePasswordCondition(string conditionText) : base(conditionText)
        {
        }

        public override bool Validate(string password)
        {
            IsValid = Validators.HasUppercase(password);
            return IsValid;
        }
    }

    public class NumberPasswordCondition : PasswordConditionViewModel
    {
        public NumberPasswordCondition(string conditionText) : base(conditionText)
        {

        }

        public override bool Validate(string password)
        {
            IsValid = Validators.HasNumber(password);
            return IsValid;
        }
    }

    public class MinimumCharactersPasswordCondition : PasswordConditionViewModel
    {
        /// <summary>
        /// Minimum length supplied by the creator; the exact comparison is left to
        /// Validators.HasMinCharacters.
        /// </summary>
        private readonly int _minCharacters;

        public MinimumCharactersPasswordCondition(string conditionText, int minCharacters) : base(conditionText)
        {
            _minCharacters = minCharacters;
        }

        public override bool Validate(string password)
        {
            IsValid = Validators.HasMinCharacters(password, _minCharacters);
            return IsValid;
        }
    }
}

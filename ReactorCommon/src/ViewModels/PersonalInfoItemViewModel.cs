/*
 * Text row of personal info that carries its value plus the edit rules (editable, required, max
 * length) passed on to the edit screen.
 */
using System;

namespace Reactor.Common.ViewModels
{
    public class PersonalInfoItemViewModel : BasePersonalInfoItemViewModel
    {
        #region Properties
        public string Value { get; }
        /// <summary>
        /// Shows "---" when the value is null or empty, so the row never renders blank.
        /// </summary>
        public string ValueDisplay => string.IsNullOrEmpty(Value) ? "---" : Value;
        public bool IsEditable { get; }
        public bool Required { get; }
        public int? MaxLength { get; }
        #endregion

        #region Ctor
        public PersonalInfoItemViewModel(string title, string value, PersonalInfoType personalInfoType, bool required, bool isEditable = true, int? maxLength = null)
        {
            Title = title.ToUpper();
            Value = value;
            PersonalInfoType = personalInfoType;
            Required = required;
            IsEditable = isEditable;
            MaxLength = maxLength;
        }
        #endregion
    }
}

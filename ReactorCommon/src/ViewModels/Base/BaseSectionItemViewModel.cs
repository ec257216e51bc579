using System;
using MvvmCross.ViewModels;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.ViewModels.Base
{
    /// <summary>
    /// Base section item view model representation
    /// </summary>
    public abstract class BaseSectionItemViewModel<T> : MvxNotifyPropertyChanged
        where T : struct, IConvertible
    {
        /// <summary>
        /// Create a new instance of <see cref="BaseSectionItemViewModel{T}"/>
        /// </summary>
        /// <param name="sectionType">Section type</param>
        /// <param name="sectionNumber">Section Number</param>
        protected BaseSectionItemViewModel(T sectionType, int sectionNumber)
        {
            SectionType = sectionType;
            // Name is taken once from the section type at construction; later changes go through
            // the setter.
            Name = SectionType.ToLocalizedString();
            SectionNumber = sectionNumber;
        }

        /// <summary>
        /// Create a new instance of <see cref="BaseSectionItemViewModel{T}"/>
        /// </summary>
        /// <param name="sectionType">Section type</param>
        /// <param name="value">Section value</param>
        /// <param name="sectionNumber">Section Number</param>
        protected BaseSectionItemViewModel(T sectionType, string value, int sectionNumber)
            : this(sectionType, sectionNumber)
        {
            Value = value;
        }

        /// <summary>
        /// Gets section Type
        /// </summary>
        public T SectionType { get; }

        /// <summary>
        /// Gets or sets section name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets section value
        /// </summary>
        public string Value { get; set; }

        public int SectionNumber { get; }

        /// <summary>
        /// False for both null and empty Value.
        /// </summary>
        public bool HasValue => !string.IsNullOrEmpty(Value);
    }
}

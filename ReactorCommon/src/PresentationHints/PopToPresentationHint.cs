/*
 * Presentation hints that carry a target view model type for the MvvmCross presenter to pop back
 * to; each generic form passes typeof of its type argument to the matching non-generic
 * constructor.
 */
using System;
using System.Linq;
using MvvmCross.ViewModels;

namespace Reactor.Common.PresentationHints
{
    public class PopToPresentationHint : MvxPresentationHint
    {
        public Type ViewModelType { get; set; }

        public PopToPresentationHint(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }
    }

    public class PopToPresentationHint<TViewModel> : PopToPresentationHint
    {
        public PopToPresentationHint() : base(typeof(TViewModel))
        {
        }
    }

    /// <summary>
    /// Pops Fragment from Activity.
    /// It's needed to set ViewModelType to Activity's ViewModelType.
    /// </summary>
    public class PopToFragmentInActivityPresentationHint : PopToPresentationHint
    {
        /// <summary>
        /// Adds no data; a handler can tell it apart from PopToPresentationHint only by its type.
        /// </summary>
        public PopToFragmentInActivityPresentationHint(Type viewModelType) : base(viewModelType)
        {
        }
    }

    public class PopToFragmentInActivityPresentationHint<TViewModel> : PopToFragmentInActivityPresentationHint
    {
        public PopToFragmentInActivityPresentationHint() : base(typeof(TViewModel))
        {
        }
    }
}

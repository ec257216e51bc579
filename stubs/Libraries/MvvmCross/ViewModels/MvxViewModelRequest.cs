// Stand-in for MvvmCross (not served here): request to load a view model.
using System;

namespace MvvmCross.ViewModels
{
    /// <summary>Names the view model type to load.</summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }
}

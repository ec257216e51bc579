// Stand-in for MvvmCross (not served here): view model to view request contract.
using System;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>Lets a view model ask its view to do something with a value.</summary>
    public interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }
}

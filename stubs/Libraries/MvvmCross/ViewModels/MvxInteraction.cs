// Stand-in for MvvmCross (not served here): view model to view request.
using System;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>Raising it fires <see cref="Requested"/> with the value.</summary>
    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request)
        {
            Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
        }
    }
}

// Stand-in for MvvmCross (not served here): event arguments carrying one value.
using System;

namespace MvvmCross.Base
{
    /// <summary>Event arguments that carry a value.</summary>
    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

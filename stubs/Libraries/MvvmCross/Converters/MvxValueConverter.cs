// Stand-in for MvvmCross (not served here): typed base class of binding value converters.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>Base class of a binding converter from <typeparamref name="TFrom"/> to <typeparamref name="TTo"/>.</summary>
    public abstract class MvxValueConverter<TFrom, TTo>
    {
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * An MvvmCross target binding that treats the bound string as a key, passes it through
 * LocalizationBinder.GetText and sets the result as the TextInputLayoutX error text.
 */
using MvvmCross.Platforms.Android.Binding.Target;
using Reactor.Common.Infrastructure;
using Reactor.Droid.Controls;

namespace Reactor.Droid.Bindings
{
    public class ErrorTextFromResourceBinding: MvxAndroidTargetBinding<TextInputLayoutX, string>
    {
        public ErrorTextFromResourceBinding(TextInputLayoutX target)
            : base(target)
        {
        }

        protected override void SetValueImpl(TextInputLayoutX target, string value)
        {
            target.ErrorText = LocalizationBinder.GetText(value);
        }
    }
}

/*
 * Two MvvmCross target bindings for TextView that pass the bound string through
 * LocalizationBinder.GetText and set the result as the view's text; the second converts the text
 * to upper case first.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using Reactor.Common.Infrastructure;

namespace Reactor.Droid.Bindings
{
    public class TextFromResourceBinding : MvxAndroidTargetBinding<TextView, string>
    {
        public TextFromResourceBinding(TextView target)
            : base(target)
        {
        }

        protected override void SetValueImpl(TextView target, string value)
        {
            target.Text = LocalizationBinder.GetText(value);
        }
    }

    public class TextToUpperFromResourceBinding : MvxAndroidTargetBinding<TextView, string>
    {
        public TextToUpperFromResourceBinding(TextView target)
            : base(target)
        {
        }

        protected override void SetValueImpl(TextView target, string value)
        {
            // ToUpper follows the casing rules of the current culture.
            target.Text = LocalizationBinder.GetText(value).ToUpper();
        }
    }
}

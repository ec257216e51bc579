/*
 * An MvvmCross target binding that passes the bound string through LocalizationBinder.GetText and
 * shows the returned text as the EditText hint.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using Reactor.Common.Infrastructure;

namespace Reactor.Droid.Bindings
{
    public class HintFromResourceBinding : MvxAndroidTargetBinding<EditText, string>
    {
        public HintFromResourceBinding(EditText target)
            : base(target)
        {
        }

        protected override void SetValueImpl(EditText target, string value)
        {
            target.Hint = LocalizationBinder.GetText(value);
        }
    }
}

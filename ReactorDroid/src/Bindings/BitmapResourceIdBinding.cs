/*
 * An MvvmCross target binding that shows a drawable on an ImageView, taking the bound integer as a
 * resource id and passing it directly to SetImageResource.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Reactor.Droid.Bindings
{
    public class BitmapResourceIdBinding : MvxAndroidTargetBinding<ImageView, int>
    {
        public BitmapResourceIdBinding(ImageView target)
            : base(target)
        {
        }

        protected override void SetValueImpl(ImageView target, int value)
        {
            try
            {
                target.SetImageResource(value);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}

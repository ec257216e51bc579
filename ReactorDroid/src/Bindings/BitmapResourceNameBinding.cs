/*
 * An MvvmCross target binding that takes a drawable resource name, looks up its integer id in the
 * application package and shows that drawable on the ImageView.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using Android.App;

namespace Reactor.Droid.Bindings
{
    public class BitmapResourceNameBinding : MvxAndroidTargetBinding<ImageView, string>
    {
        public BitmapResourceNameBinding(ImageView target)
            : base(target)
        {
        }

        protected override void SetValueImpl(ImageView target, string value)
        {
            // A null or empty name returns early, so the current image stays as it is.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            var id = Application.Context.Resources.GetIdentifier(value, "drawable", Application.Context.PackageName);

            target.SetImageResource(id);
        }
    }
}

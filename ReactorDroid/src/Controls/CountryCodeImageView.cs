/*
 * An image view that shows a PNG from the app's assets chosen by a code string. Setting
 * CountryCode opens the asset named after the code with ".png" appended and shows it, and clears
 * the image if the asset cannot be opened.
 */
using System.IO;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Reactor.Droid.Controls
{
    [Register("Reactor.Droid.Controls.CountryCodeImageView")]
    public class CountryCodeImageView : AppCompatImageView
    {
        private string _countryCode;

        public CountryCodeImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CountryCodeImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public string CountryCode
        {
            get { return _countryCode; }
            set
            {
                // The code is stored before loading, so the getter returns it even when no
                // matching asset exists.
                _countryCode = value;
                try
                {
                    // get input stream
                    var stream = Context.Assets.Open(_countryCode + ".png");
                    // load image as Drawable
                    var drawable = Drawable.CreateFromStream(stream, null);
                    // set image to ImageView
                    this.SetImageDrawable(drawable);
                    // The stream is closed only after CreateFromStream has read from it.
                    stream.Close();
                }
                catch (Java.IO.IOException)
                {
                    // A code with no matching asset leaves the view empty instead of keeping the
                    // previous picture.
                    this.SetImageDrawable(null);
                }
            }
        }
    }

}

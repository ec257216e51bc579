/*
 * Sort header label whose SelectedItem flag switches its look between yellow bold text and pale
 * blue-grey normal text.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using Reactor.Droid.Helpers;
using Xamarin.Essentials;

namespace Reactor.Droid.Controls
{
    [Android.Runtime.Register("Reactor.Droid.Controls.DashboardSortHeaderTextView")]
    public class DashboardSortHeaderTextView : TextView
    {
        private bool _selected;

        public DashboardSortHeaderTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DashboardSortHeaderTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {}

        public bool SelectedItem
        {
            get => _selected;
            set
            {
                // Colour and weight are both set on every assignment, even when the value does not
                // change.
                _selected = value;
                SetTextColor(ResourcesCompat.GetColorStateList(
                    Resources,
                    _selected ? Resource.Color.yellow : Resource.Color.colorPaleBlueGray,
                    null
                ));
                SetTypeface(null, _selected ? Android.Graphics.TypefaceStyle.Bold : Android.Graphics.TypefaceStyle.Normal);
            }
        }
    }
}

/*
 * Label for a reactor's current status: setting ReactorStatus picks a text colour and an icon
 * shown after the text, with 4 dp between them.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using Reactor.Common.Enums;
using Reactor.Droid.Helpers;

namespace Reactor.Droid.Controls
{
    [Android.Runtime.Register("Reactor.Droid.Controls.DashboardStatusReactorTextView")]
    public class DashboardStatusReactorTextView : TextView
    {
        private ReactorCurrentStatus _reactorStatus;

        public DashboardStatusReactorTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DashboardStatusReactorTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            CompoundDrawablePadding = (int)DimensionHelper.DpToPixels(Resources, 4);
        }

        public ReactorCurrentStatus ReactorStatus
        {
            get => _reactorStatus;
            set
            {
                _reactorStatus = value;
                // Defaults for statuses without a case: pale blue-grey text and no icon.
                int textColor = Resource.Color.colorPaleBlueGray;
                int drawableResId = 0;

                switch (_reactorStatus)
                {
                    case ReactorCurrentStatus.Off:
                        textColor = Resource.Color.colorPaleBlueGray;
                        drawableResId = Resource.Drawable.ic_reactor_off;
                        break;
                    case ReactorCurrentStatus.Disconnected:
                        textColor = Resource.Color.red;
                        drawableResId = Resource.Drawable.ic_reactor_offline;
                        break;
                    case ReactorCurrentStatus.Ready:
                        textColor = Resource.Color.colorSecondary;
                        drawableResId = Resource.Drawable.ic_chk;
                        break;
                    // NoData uses the same secondary colour as Ready but shows no icon.
                    case ReactorCurrentStatus.NoData:
                        textColor = Resource.Color.colorSecondary;
                        break;
                }

                // Resource id 0 marks no icon; passing null then clears any icon left from a
                // previous status.
                Drawable drawable = drawableResId == 0 ? null : ResourcesCompat.GetDrawable(Resources, drawableResId, null);

                // The icon goes in the right-hand slot, sized to its own bounds.
                SetCompoundDrawablesWithIntrinsicBounds(null, null, drawable, null);
                SetTextColor(ResourcesCompat.GetColorStateList(Resources, textColor, null));
            }

        }
    }
}

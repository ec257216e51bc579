/*
 * A TextView that paints itself as a filled disc with a thin outline behind its text. Each Draw
 * reloads the black and gray_eeeeee colours from resources and converts a 1 dp stroke to pixels.
 * It then sizes the circle from the larger of the current width and height and lets TextView draw
 * the text on top.
 */
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Content.Res;
using Android.Runtime;
using AndroidX.Core.Content.Resources;
using Reactor.Droid.Resources;
using AXResource = AndroidX.Core.Content.Resources.ResourcesCompat;

namespace Reactor.Droid.Controls
{
    [Register("reactor.droid.controls.CircularTextView")]
    internal class CircularTextView : TextView
    {
        private float _strokeWidth;
        private Color _strokeColor;
        private Color _solidColor;

        public CircularTextView(Context context) : base(context)
        {
        }

        public CircularTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CircularTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public override void Draw(Canvas canvas)
        {
            _strokeColor = new Color(AXResource.GetColor(Context.Resources, Resource.Color.black, null));
            _solidColor = new Color(AXResource.GetColor(Context.Resources, Resource.Color.gray_eeeeee, null));

            // The stroke is recomputed on every draw; on a display with density 2.0, 1 dp becomes
            // 2 px.
            SetStrokeWidth(1);

            var solidPaint = new Paint
            {
                Color = _solidColor,
                Flags = PaintFlags.AntiAlias
            };

            var strokePaint = new Paint
            {
                Color = _strokeColor,
                Flags = PaintFlags.AntiAlias
            };

            // The larger side sets the diameter. For example, 40x24 px gives diameter 40, radius
            // 20 and centre (20,20), and the view is then asked, once per diameter, to become
            // square.
            int height = Height;
            int width = Width;
            int diameter = height > width ? height : width;
            int radius = diameter / 2; 

            // SetHeight and SetWidth fix both the minimum and maximum size, so once both minimums
            // equal the diameter this check stops further resize requests.
            if (MinHeight != diameter || MinWidth != diameter)
            {
                SetHeight(diameter);
                SetWidth(diameter);
            }
            // The outline colour is painted at full radius, and the fill is painted over it with a
            // radius smaller by the stroke width, leaving only a ring of outline visible; with
            // diameter 40 and a 2 px stroke the fill radius is 18.
            canvas.DrawCircle(diameter / 2, diameter / 2, radius, strokePaint);
            canvas.DrawCircle(diameter / 2, diameter / 2, radius - _strokeWidth, solidPaint);

            // Calling the base last puts the text above both circles.
            base.Draw(canvas);
        }

        /// <summary>
        /// Stores the stroke width in pixels as dp multiplied by the display density.
        /// </summary>
        private void SetStrokeWidth(int dp)
        {
            var displayMetrics = Context.Resources.DisplayMetrics;
            var density = displayMetrics.Density;

            _strokeWidth = dp * density;
        }
    }
}

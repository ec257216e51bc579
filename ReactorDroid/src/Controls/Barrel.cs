/*
 * Draws a barrel outline and, when MaxValue is not zero, a liquid fill whose top sits at a level
 * set by CurrentValue/MaxValue. When Animated is true, the level moves there with a 1.5-second
 * decelerating animation. OnDraw stores the canvas size and derives all geometry from it, and
 * GetCurrentProgressAnimator repeats the same derivation from that stored size. The animator
 * therefore needs at least one OnDraw first, which is why an animated value set earlier waits for
 * the first draw. The animator drives setYChange, which stores the level in _currentY and redraws.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using AndroidX.Core.Content.Resources;
using Java.Interop;
using Xamarin.Essentials;

namespace Reactor.Droid.Controls
{
    [Register("reactor.droid.controls.Barrel")]
    public class Barrel : View
    {
        /// <summary>
        /// Canvas size from the latest OnDraw; GetCurrentProgressAnimator reads the height from
        /// here.
        /// </summary>
        private int _canvasHeight;
        private int _canvasWidth;
        /// <summary>
        /// Liquid level the last animation targeted; 0 means none yet, and the next animation then
        /// starts from the bottom of the inner area.
        /// </summary>
        private int _lastSetY;
        /// <summary>
        /// Pixel y of the liquid top drawn by OnDraw; 0 means not placed yet, and OnDraw then
        /// computes it.
        /// </summary>
        private int _currentY;
        private bool _onDrawInvoked;
        /// <summary>
        /// True while an animated value is waiting for the first OnDraw to animate it.
        /// </summary>
        private bool _currentValueSet;

        public Color LiquidColor { get; set; }

        /// <summary>
        /// Starts at -1 so that a first assignment of any other value passes the equality check in
        /// the setter.
        /// </summary>
        private double _currentValue = -1;
        public bool Animated { get; set; } = true;
        /// <summary>
        /// Shared by every animator this class creates.
        /// </summary>
        private static readonly DecelerateInterpolator Interpolator = new DecelerateInterpolator();

        // Constructors
        public Barrel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Barrel(Context context) : base(context)
        {
        }

        public Barrel(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Barrel(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public Barrel(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            _canvasHeight = canvas.Height;
            _canvasWidth = canvas.Width;

            // The first draw is the earliest point where the canvas height is known, so a value
            // set while animated before then is animated here.
            if (!_onDrawInvoked)
            {
                _onDrawInvoked = true;
                if (_currentValueSet)
                {
                    GetCurrentProgressAnimator().Start();
                }
            }

            float marginH = 7;
            // Example: height 700 gives dH 100, outer top 100 and bottom 600, and inner top 110
            // and bottom 590, since the inner area is inset 10 px from the outer one.
            int dH = (int)(canvas.Height / marginH);
            int topFirst = dH;
            int bottomFirst = canvas.Height - dH;
            int leftFirst = 2;
            int rightFirst = canvas.Width - 2;
            int marginEdge = 10;
            int leftSecond = leftFirst + marginEdge;
            int rightSecond = rightFirst - marginEdge;
            int bottomSecond = bottomFirst - marginEdge;
            int topSecond = topFirst + marginEdge;

            if (MaxValue != 0)
            {
                if (_currentY == 0)
                {
                    // When Animated, the first placement is the empty bottom and the animator
                    // raises it; otherwise the level goes straight to its target, e.g. value 50 of
                    // 100 with the numbers above gives 590 - 480*50/100 = 350.
                    _currentY = (int)(Animated ? bottomSecond : bottomSecond - ((bottomSecond - topSecond) * CurrentValue / MaxValue));
                }

                // dH is passed as the depth of the curved top and bottom arcs.
                DrawInner(leftSecond, _currentY, rightSecond, bottomSecond, dH, canvas);
            }

            // The outline is drawn after the liquid so it stays on top of it.
            DrawOuter(leftFirst, topFirst, rightFirst, bottomFirst, dH, canvas);
        }

        public double CurrentValue
        {
            get => _currentValue;
            set
            {
                // Repeating the current value starts no new animation and no redraw.
                if (_currentValue == value)
                {
                    return;
                }

                _currentValueSet = false;
                _currentValue = value;

                // Once the view has drawn at least once, an animated change starts immediately.
                // Before that, OnDraw starts it. Without animation, the level is cleared so the
                // next OnDraw places it directly.
                if (Animated)
                {
                    _currentValueSet = true;
                    if (_onDrawInvoked)
                    {
                        GetCurrentProgressAnimator().Start();
                    }
                }
                else
                {
                    _currentY = 0;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Plain property: changing it alone starts no animation or redraw.
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// Outline path: from (startX,startY) an upper arc to (endX,startY) with control points at
        /// y offsetY/2, the right side, a lower arc bulging offsetY/2 below endY, the left side,
        /// then a second top arc with control points at 1.5*offsetY that closes the rim. It is
        /// stroked 4 px wide in colorRegent.
        /// </summary>
        private void DrawOuter(int startX, int startY, int endX, int endY, int offsetY, Canvas canvas)
        {
            Paint paint = new Paint { Color = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.colorRegent, null)) };
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = 4;
            paint.AntiAlias = true;

            Path path = new Path();
            path.MoveTo(startX, startY);
            path.CubicTo((endX + startX) / 4, offsetY / 2, 3 * (endX + startX) / 4, offsetY / 2, endX, startY);
            path.LineTo(endX, endY);
            path.CubicTo(3 * (endX + startX) / 4, endY + offsetY / 2, (endX + startX) / 4, endY + offsetY / 2, startX, endY);
            path.LineTo(startX, startY);
            path.CubicTo((endX + startX) / 4, 3 * offsetY / 2, 3 * (endX + startX) / 4, 3 * offsetY / 2, endX, startY);

            canvas.DrawPath(path, paint);
        }

        /// <summary>
        /// Fills a shape whose top arc rises offsetY/2 above the level startY and whose bottom arc
        /// matches the outline's lower arc. A half-transparent white stroke is then drawn over it,
        /// along an arc between the same ends that dips offsetY/2 below the level.
        /// </summary>
        private void DrawInner(int startX, int startY, int endX, int endY, int offsetY, Canvas canvas)
        {
            Paint paint = new Paint { Color = LiquidColor, AntiAlias = true };
            paint.SetStyle(Paint.Style.Fill);
            paint.StrokeWidth = 1;

            Path path = new Path();
            path.MoveTo(startX, startY);
            path.CubicTo((endX + startX) / 4, startY - offsetY / 2, 3 * (endX + startX) / 4, startY - offsetY / 2, endX, startY);
            path.LineTo(endX, endY);
            path.CubicTo(3 * (endX + startX) / 4, endY + offsetY / 2, (endX + startX) / 4, endY + offsetY / 2, startX, endY);
            path.LineTo(startX, startY);
            canvas.DrawPath(path, paint);

            Paint glarePaint = new Paint { Color = Color.Argb(128, 255, 255, 255), AntiAlias = true };
            glarePaint.SetStyle(Paint.Style.Stroke);
            glarePaint.StrokeWidth = 1;

            Path glarePath = new Path();
            glarePath.MoveTo(startX, startY);
            glarePath.CubicTo((endX + startX) / 4, startY + offsetY / 2, 3 * (endX + startX) / 4, startY + offsetY / 2, endX, startY);
            canvas.DrawPath(glarePath, glarePaint);
        }

        /// <summary>
        /// Builds but does not start an animator from the last target level to the level for the
        /// current value. It records the new target in _lastSetY at once, so the next call animates
        /// from this target even if this animation has not finished.
        /// </summary>
        public Animator GetCurrentProgressAnimator()
        {
            float marginH = 7;
            int dH = (int)(_canvasHeight / marginH);
            int topFirst = dH;
            int bottomFirst = _canvasHeight - dH;
            int marginEdge = 10;
            int bottomSecond = bottomFirst - marginEdge;
            int topSecond = topFirst + marginEdge;

            if (_lastSetY == 0)
            {
                _lastSetY = bottomSecond;
            }

            // With MaxValue 0 the target is the bottom, as OnDraw draws no liquid then.
            var newY = MaxValue == 0 ? bottomSecond : (int)(bottomSecond - ((bottomSecond - topSecond) * CurrentValue / MaxValue));

            // ObjectAnimator updates the property "yChange" by calling setYChange on the Java
            // object, which the Export below provides.
            var animation = ObjectAnimator.OfInt(this, "yChange", _lastSetY, newY);
            _lastSetY = newY;
            animation.SetDuration(1500);
            animation.SetInterpolator(Interpolator);
            return animation;
        }

        /// <summary>
        /// Exposes this method to Java as setYChange so the animator can find it by name; each
        /// animation frame moves the level and requests a redraw.
        /// </summary>
        [Export("setYChange")]
        public void SetYChange(int currentY)
        {
            _currentY = currentY;
            Invalidate();
        }
    }
}

/*
 * Base for tank-style controls that build three panels, each a third of the screen width: a
 * subclass-supplied top element, a heater panel and a temperature panel. Taps on the heater and
 * temperature panels are forwarded to bindable commands. Building waits for the first
 * OnAttachedToWindow, because the width depends on the parent's padding. Enabled and
 * TemperatureEnabled values set before then are stored and applied once the panels exist. Click
 * handlers are added on each attach and removed on each detach, so a reattach does not add them a
 * second time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Reactor;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views;
using Reactor.Droid.Views.Custom;

namespace Reactor.Droid.Controls
{
    /// <summary>
    /// On the first attach, builds a vertical stack: the top element, the heater panel and the
    /// temperature panel. A transparent spacer of bottomMargin height follows each one. Taps on
    /// the two lower panels run the bound commands.
    /// </summary>
    public abstract class BaseTankHoseView<T> : MvxFrameControl
        where T : new()
    {
        /// <summary>
        /// Both panel fields are null until the first attach builds them.
        /// </summary>
        protected TemperatureLayoutView _temperatureLayoutView;
        protected ViewGroup _heatingLayout;

        /// <summary>
        /// Width-to-height ratio of the heater panel; the panel's height is tankWidth divided by
        /// this value.
        /// </summary>
        private float HeatingScale
        {
            get
            {
                if (AppSettings.Instance.IsTablet)
                {
                    // 110/50
                    return 2.2f;
                }

                // 111/60
                return 1.85f;
            }
        }

        /// <summary>
        /// Same ratio for the temperature panel, e.g. tankWidth 336 on a phone gives a height of
        /// 224.
        /// </summary>
        private float TemperatureScale
        {
            get
            {
                if (AppSettings.Instance.IsTablet)
                {
                    // 95/50
                    return 1.9f;
                }

                // 90/60
                return 1.5f;
            }
        }

        /// <summary>
        /// Converted to pixels with the scaled density in OnAttachedToWindow.
        /// </summary>
        private const int BottomMarginInDp = 8;
        private const int RightMarginInDp = 10;

        /// <summary>
        /// Kept so that a value set before the temperature panel exists is applied when the panel
        /// is created.
        /// </summary>
        private bool _temperatureEnabled = true;

        public BaseTankHoseView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BaseTankHoseView(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
        }

        public BaseTankHoseView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // The panels are built once; a later attach reuses them and only restores the handlers.
            if (_heatingLayout != null)
            {
                AddEvents();
                return;
            }

            int rightMargin = (int)(Context.Resources.DisplayMetrics.ScaledDensity * RightMarginInDp);
            int bottomMargin = (int)(Context.Resources.DisplayMetrics.ScaledDensity * BottomMarginInDp);

            // The parent must be a ViewGroup here; its horizontal padding is taken out of the
            // available width.
            int leftPadding = ((ViewGroup)Parent).PaddingLeft;
            int rightPadding = ((ViewGroup)Parent).PaddingRight;

            // One third of the screen width left after padding and two right margins, less 1.5 dp.
            // Example: width 1080, no padding, density 3 gives rightMargin 30, then (1080 - 60) /
            // 3 = 340, minus 4 gives 336.
            int tankWidth = (Resources.DisplayMetrics.WidthPixels - leftPadding - rightPadding - 2 * rightMargin) / 3 - (int)(1.5 * Resources.DisplayMetrics.ScaledDensity);

            LinearLayout linearLayoutVertical = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };

            // The subclass builds its top element here, sized from the same width.
            ViewGroup topElement = CreateTopElement(tankWidth);

            // Inflated through MvvmCross binding so bindings declared in the layout are applied.
            _heatingLayout = this.BindingInflate(Resource.Layout.view_hose_heating, null) as ViewGroup;
            // Phone example: 336 / 1.85 gives a height of 181.
            _heatingLayout.LayoutParameters = new LinearLayoutCompat.LayoutParams(tankWidth, (int)(tankWidth / HeatingScale));

            _temperatureLayoutView = new TemperatureLayoutView(Context, null)
            {
                LayoutParameters = new LinearLayoutCompat.LayoutParams(tankWidth, (int)(tankWidth / TemperatureScale)),
                Enabled = _temperatureEnabled
            };

            List<View> groupViews = new List<View>
            {
                topElement,
                _heatingLayout,
                _temperatureLayoutView
            };

            // Each panel is followed by its own transparent spacer, so the stack also ends with a
            // spacer.
            foreach (View groupView in groupViews)
            {
                linearLayoutVertical.AddView(groupView);
                linearLayoutVertical.AddView(new View(Context)
                {
                    Background = new ColorDrawable(Color.Transparent)
                }, new LinearLayoutCompat.LayoutParams(LinearLayoutCompat.LayoutParams.MatchParent, bottomMargin));
            }

            this.AddView(linearLayoutVertical, new LinearLayoutCompat.LayoutParams(LinearLayoutCompat.LayoutParams.WrapContent, LinearLayoutCompat.LayoutParams.WrapContent));

            // Applies an Enabled value set before the panels existed.
            Enabled = Enabled;

            AddEvents();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // A detached control keeps no handlers on its panels; the next attach adds them back.
            RemoveEvents();
        }

        protected abstract ViewGroup CreateTopElement(int viewWidth);

        /// <summary>
        /// Virtual so subclasses can add their own handlers; an override that skips the base call
        /// leaves these two panels without handlers.
        /// </summary>
        protected virtual void AddEvents()
        {
            _temperatureLayoutView.Click += ChangeTemperatureClick;
            _heatingLayout.Click += HeatingLayoutOnClick;
        }

        protected virtual void RemoveEvents()
        {
            _temperatureLayoutView.Click -= ChangeTemperatureClick;
            _heatingLayout.Click -= HeatingLayoutOnClick;
        }

        private void HeatingLayoutOnClick(object sender, EventArgs eventArgs)
        {
            // Does nothing while no command is bound.
            TurnOnOffHeaterCommand?.Execute(null);
        }

        private void ChangeTemperatureClick(object sender, EventArgs e)
        {
            ChangeTemperatureCommand?.Execute(null);
        }

        public ICommand ChangeTemperatureCommand { get; set; }

        public ICommand TurnOnOffHeaterCommand { get; set; }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                // Before attach the heater panel does not exist, and only the base state changes;
                // OnAttachedToWindow applies it once the panel is built. While disabled,
                // imageAnimating is shown.
                if (_heatingLayout != null)
                {
                    _heatingLayout.Enabled = value;
                    _heatingLayout.FindViewById<View>(Resource.Id.imageAnimating).Visibility =
                        value ? ViewStates.Gone : ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// The value is always stored, but it reaches the temperature panel only once that panel
        /// exists.
        /// </summary>
        public bool TemperatureEnabled
        {
            get
            {
                return _temperatureEnabled;
            }
            set
            {
                _temperatureEnabled = value;

                if (_temperatureLayoutView != null)
                {
                    _temperatureLayoutView.Enabled = value;
                }
            }
        }
    }
}

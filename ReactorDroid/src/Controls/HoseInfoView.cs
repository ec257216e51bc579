/*
 * Hose variant of the tank-style control. Its top element is an inflated hose info layout with
 * height width/1.3. Assigning Hose copies temperatures, the flame state and the hose icon into the
 * panels built by the base class. SystemFamily is read inside the Hose setter, so it has to be set
 * before Hose to take effect.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;

namespace Reactor.Droid.Controls
{
    [global::Android.Runtime.Register("reactor.droid.controls.HoseInfoView")]
    public class HoseInfoView : BaseTankHoseView<Hose>
    {
        /// <summary>
        /// Set in CreateTopElement during the first attach; null before that.
        /// </summary>
        private ViewGroup _hoseView;
        private Hose _hose;
        private ImageView _hoseImageView;

        public HoseInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HoseInfoView(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
        }

        public HoseInfoView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Adds nothing to the base attach; a Hose assigned earlier is not reapplied here.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        public Hose Hose
        {
            get => _hose;
            set
            {
                _hose = value;

                // Before the first attach the panels are null, so the value is only stored and is
                // shown on the next assignment.
                if (value == null || _temperatureLayoutView == null)
                {
                    return;
                }

                // Reactor 3 systems and automatic mode show actual and setpoint values, both with
                // the actual unit; every other case shows the A and B hose temperatures. A
                // dead-band hose outside Reactor 3 therefore takes the second branch.
                if (SystemFamily == ReactorSystemFamily.REACTOR3 
                    || value.ControlModeHeaterHose == HoseControlMode.HOSE_CONTROL_MODE__AUTOMATIC)
                {
                    _temperatureLayoutView.ShowTemperatureHeaterHoseForReactor3(false);
                    _temperatureLayoutView.ActualTemperatureValue = value.ActualValueDisplay;
                    _temperatureLayoutView.ActualTemperatureUnit = value.ActualUnit;
                    _temperatureLayoutView.SetPointTemperatureValue = value.SetpointValueDisplay;
                    _temperatureLayoutView.SetPointTemperatureUnit = value.ActualUnit;
                }
                else
                {
                    _temperatureLayoutView.ShowTemperatureHeaterHoseForReactor3(true);
                    _temperatureLayoutView.TemperatureHeaterHoseA = value.TemperatureHeaterHoseA;
                    _temperatureLayoutView.TemperatureHeaterHoseB = value.TemperatureHeaterHoseB;
                }

                // The frame is set on every assignment; the flame image follows IsHeated.
                _heatingLayout.SetBackgroundResource(Resource.Drawable.logo_barrel_frame);
                _heatingLayout
                    .FindViewById<ImageView>(Resource.Id.imageAnimating)
                    .SetImageResource(value.IsHeated ? Resource.Drawable.logo_flame_on : Resource.Drawable.logo_flame_off);

                // Dead-band mode gets its own icon; every other mode shows the plain hose icon.
                _hoseImageView.SetImageResource(
                        value.ControlModeHeaterHose == HoseControlMode.HOSE_CONTROL_MODE__AUTOMATIC_DEAD_BAND
                        ? Resource.Drawable.ic_deadband
                        : Resource.Drawable.icon_hose);
            }
        }

        protected override ViewGroup CreateTopElement(int viewWidth)
        {
            // Called by the base during the first attach; the image view kept here is the one the
            // Hose setter updates.
            _hoseView = this.BindingInflate(Resource.Layout.view_hose_info, null) as ViewGroup;
            _hoseImageView = _hoseView.FindViewById<ImageView>(Resource.Id.image);

            // Example: width 336 gives a height of 258.
            LinearLayoutCompat.LayoutParams layoutParams = 
                new LinearLayoutCompat.LayoutParams(viewWidth, (int)(viewWidth / 1.3));
            
            _hoseView.LayoutParameters = layoutParams;

            return _hoseView;
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                // Null before attach, when only the base state changes; the base class applies it
                // once the panels are built.
                if (_hoseView != null)
                {
                    _hoseView.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Plain property: changing it does not refresh the panels until Hose is set again.
        /// </summary>
        public ReactorSystemFamily SystemFamily { get; set; }
    }
}

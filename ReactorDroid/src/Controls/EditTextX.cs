/*
 * Text input that shows the soft keyboard when it gains focus and hides it on focus loss or
 * detach. It tints its background for an error state and drops that tint on any text change.
 * Giving MaxLength a value installs a length filter.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using Google.Android.Material.TextField;
using Reactor.Common;
using Reactor.Common.Resources;
using Reactor.Droid;

namespace Reactor.Droid.Controls
{
    [Register("reactor.droid.controls.EditTextX")]
    public class EditTextX : TextInputEditText, View.IOnFocusChangeListener
    {
        private int? _maxLength;

        // Constructors
        public EditTextX(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public EditTextX(Context context) : base(context)
        {
            Init();
        }

        public EditTextX(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public EditTextX(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        private void Init()
        {
            // The text is cleared before the AfterTextChanged handler is added, so construction
            // does not run the handler.
            this.Text = string.Empty;
            // The control is its own focus listener; assigning another listener replaces this
            // keyboard handling.
            this.OnFocusChangeListener = this;

            // Any edit clears the error tint, so a shown error lasts only until the user types.
            this.AfterTextChanged += (object sender,  Android.Text.AfterTextChangedEventArgs args) => { IsError = false; };
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            InputMethodManager imm = (InputMethodManager)v.Context.GetSystemService(Context.InputMethodService);
            if (!hasFocus)
            {
                imm.HideSoftInputFromWindow(v.WindowToken, 0);
                return;
            }

            imm.ShowSoftInput(v, ShowFlags.Implicit);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            ((InputMethodManager)Context.GetSystemService(Context.InputMethodService))
                .HideSoftInputFromWindow(WindowToken, 0);
        }

        /// <summary>
        /// Write-only: true tints the background with colorCgCyan and false with
        /// backgroundDefaultState; with no background nothing changes.
        /// </summary>
        public bool IsError
        {
            set
            {
                if (value)
                {
                    var color = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.colorCgCyan, null));
                    Background?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
                    return;
                }

                var defaultColor = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.backgroundDefaultState, null));
                Background?.SetColorFilter(defaultColor, PorterDuff.Mode.SrcAtop);
            }
        }

        public int? MaxLength
        { 
            get => _maxLength;
            set
            {
                _maxLength = value;

                // Null leaves the current filters untouched; a value replaces all filters with a
                // single length filter, e.g. 5 caps input at five characters.
                if (_maxLength.HasValue)
                {
                    SetFilters(new IInputFilter[] { new InputFilterLengthFilter(_maxLength.Value) });
                }
            }
        }
    }
}

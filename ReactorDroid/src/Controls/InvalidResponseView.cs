/*
 * An MvvmCross frame control that shows a message, an image and an optional try-again button for a
 * failed response. Setting InvalidResponseType updates all of them at once: the text is the type's
 * localized string, the button appears only for TryAgain, and the whole view hides for None. The
 * button's click handler is attached while the view is in a window and removed when it leaves, and
 * a click runs the bound TryAgain command.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Reactor.Common.Infrastructure;
using Reactor.Droid.Resources;
using System;

namespace Reactor.Droid.Controls
{
    [Register(nameof(InvalidResponseView))]
    public class InvalidResponseView : MvxFrameControl
    {
        private Button _tryAgainButton;
        private InvalidResponseHandlingType _invalidResponseType;
        private TextView _messageTextView;
        private ImageView _image;

        public InvalidResponseView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public InvalidResponseView(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
            Init();
        }

        protected InvalidResponseView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        void Init()
        {
            // The layout is inflated with binding support and attached to this view; these child
            // lookups must succeed before InvalidResponseType is set, because its setter writes to
            // them.
            var view = this.BindingInflate(Resource.Layout.control_invalid_response, this, true);
            _tryAgainButton = view.FindViewById<Button>(Resource.Id.try_again_button);
            _messageTextView = view.FindViewById<TextView>(Resource.Id.message_text_view);
            _image = view.FindViewById<ImageView>(Resource.Id.invalid_response_image);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Subscribing here and unsubscribing in OnDetachedFromWindow keeps one handler per
            // attach, so repeated attach cycles do not add duplicate handlers.
            _tryAgainButton.Click += TryAgainButtonOnClick;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _tryAgainButton.Click -= TryAgainButtonOnClick;
        }

        private void TryAgainButtonOnClick(object sender, EventArgs e)
        {
            // If TryAgain is null, the click does nothing.
            TryAgain?.Execute();
        }

        public IMvxCommand TryAgain { get; set; }

        public InvalidResponseHandlingType InvalidResponseType
        {
            get => _invalidResponseType;
            set
            {
                _invalidResponseType = value;
                _messageTextView.Text = _invalidResponseType.ToLocalizedString();
                _tryAgainButton.Visibility = _invalidResponseType == InvalidResponseHandlingType.TryAgain ? ViewStates.Visible : ViewStates.Gone;
                // Only None hides the control; TryAgain, LogOut and any other value make it
                // visible.
                switch (_invalidResponseType)
                {
                    case InvalidResponseHandlingType.None:
                        Visibility = ViewStates.Gone;
                        break;

                    default:
                        Visibility = ViewStates.Visible;
                        break;
                }
                SetImage(_invalidResponseType);
            }
        }

        private void SetImage(InvalidResponseHandlingType invalidResponseHandlingType)
        {
            // The switch reads the field, which the setter has already updated, so it matches the
            // value passed in.
            switch (_invalidResponseType)
            {
                case InvalidResponseHandlingType.None:
                    _image.SetImageDrawable(null);
                    break;
                // Only TryAgain shows the warning drawable; None and LogOut clear the image, and
                // any other value keeps the current one.
                case InvalidResponseHandlingType.TryAgain:
                    _image.SetImageResource(Resource.Drawable.warning);
                    break;
                case InvalidResponseHandlingType.LogOut:
                    _image.SetImageDrawable(null);
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Shows alert dialogs and toasts on the current top activity and turns dialog buttons into
 * awaitable results. Each show call stores a new TaskCompletionSource in a field, posts the dialog
 * build to the UI thread and returns the task at once. The button handlers, the back key and
 * cancellation complete that task later. The service itself is the key and cancel listener for
 * every dialog, so those callbacks complete whatever sources the two fields hold at that moment.
 * With no top activity, the task completes immediately with the negative result.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels;
using Reactor.Droid.Helpers;
using System;
using System.Threading.Tasks;

namespace Reactor.Droid.Services
{
    /// <summary>
    /// The class derives from Java.Lang.Object so that it can be handed to Android as the dialogs'
    /// key and cancel listener.
    /// </summary>
    public class AndroidDialogService : Java.Lang.Object, IDialogService, IDialogInterfaceOnKeyListener, IDialogInterfaceOnCancelListener
    {
        private readonly IMvxAndroidCurrentTopActivity _mvxAndroidCurrentTopActivity;
        /// <summary>
        /// This source is replaced on every ShowAsync call. The button lambdas and listeners read
        /// the field when they fire, not when the dialog is built.
        /// </summary>
        private TaskCompletionSource<bool?> _tcs;
        /// <summary>
        /// This plays the same role for the three-way dialog and completes with Ok, Neutral or
        /// Cancel.
        /// </summary>
        private TaskCompletionSource<DialogResult?> _neutralTcs;

        public AndroidDialogService()
        {
            _mvxAndroidCurrentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        private Android.App.Activity TopActivity => _mvxAndroidCurrentTopActivity.Activity;

        public Task<bool?> ShowAsync(DialogViewModel settings)
        {
            _tcs = new TaskCompletionSource<bool?>();
            var activity = TopActivity;

            // Without an activity no dialog can be shown, so the caller gets false at once instead
            // of a task that never completes.
            if (activity == null)
            {
                if (!_tcs.Task.IsCompleted)
                {
                    _tcs.SetResult(false);
                }

                return _tcs.Task;
            }
            

            // The dialog is built and shown on the UI thread, while the task is returned before
            // this runs. The task completes only on user input.
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity, Resource.Style.AlertDialogStyle);
                ConfigDialogBuilder(builder, settings);

                // A null or blank CancelButton leaves out the negative button.
                if (!string.IsNullOrWhiteSpace(settings.CancelButton))
                {
                    builder.SetNegativeButton(settings.CancelButton.ToUpper(), (s, a) =>
                    {
                        if (!_tcs.Task.IsCompleted)
                        {
                            _tcs.SetResult(false);
                        }
                    });
                }

                // OkButton is upper-cased unconditionally, so it must not be null. All button
                // labels are upper-cased with the current culture.
                builder.SetPositiveButton(settings.OkButton.ToUpper(), (s, a) =>
                {
                    if (!_tcs.Task.IsCompleted)
                    {
                        _tcs.SetResult(true);
                    }
                });

                // One setting drives both back-key cancellation and touch-outside cancellation.
                // When either cancels the dialog, OnCancel completes the task with false.
                builder.SetCancelable(settings.CanceledOnTouchOutside);

                var dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(settings.CanceledOnTouchOutside);
                dialog.SetOnCancelListener(this);
                dialog.SetOnKeyListener(this);
                dialog.Window.SetBackgroundDrawableResource(Resource.Drawable.background_rounded_shape_rounded_6_no_stroke);
                dialog.Show();
            });

            return _tcs.Task;
        }

        public Task<DialogResult?> ShowWithNeutralAsync(DialogViewModel settings)
        {
            _neutralTcs = new TaskCompletionSource<DialogResult?>();
            var activity = TopActivity;

            if (activity == null)
            {
                if (!_neutralTcs.Task.IsCompleted)
                {
                    // With no activity, the three-way variant falls back to Cancel.
                    _neutralTcs.SetResult(DialogResult.Cancel);
                }
                
                return _neutralTcs.Task;
            }
            

            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity, Resource.Style.AlertDialogStyle);
                ConfigDialogBuilder(builder, settings);

                if (!string.IsNullOrWhiteSpace(settings.CancelButton))
                {
                    builder.SetNegativeButton(settings.CancelButton.ToUpper(), (s, a) =>
                    {
                        if (!_neutralTcs.Task.IsCompleted)
                        {
                            _neutralTcs.SetResult(DialogResult.Cancel);
                        }
                    });
                }

                // The neutral button appears only when NeutralButton has text.
                if (!string.IsNullOrWhiteSpace(settings.NeutralButton))
                {
                    builder.SetNeutralButton(settings.NeutralButton.ToUpper(), (s, a) =>
                    {
                        if (!_neutralTcs.Task.IsCompleted)
                        {
                            _neutralTcs.SetResult(DialogResult.Neutral);
                        }
                    });
                }

                builder.SetPositiveButton(settings.OkButton.ToUpper(), (s, a) =>
                {
                    if (!_neutralTcs.Task.IsCompleted)
                    {
                        _neutralTcs.SetResult(DialogResult.Ok);
                    }
                });

                builder.SetCancelable(settings.CanceledOnTouchOutside);

                var dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(settings.CanceledOnTouchOutside);
                dialog.SetOnCancelListener(this);
                dialog.SetOnKeyListener(this);
                dialog.Window.SetBackgroundDrawableResource(Resource.Drawable.background_rounded_shape_rounded_6_no_stroke);
                dialog.Show();
            });

            return _neutralTcs.Task;
        }

        /// <summary>
        /// The title is always set; the message is set only when it is not blank.
        /// </summary>
        private void ConfigDialogBuilder(AlertDialog.Builder builder, DialogViewModel viewModel)
        {
            builder.SetTitle(viewModel.Title);
            if (!string.IsNullOrWhiteSpace(viewModel.Message))
            {
                builder.SetMessage(viewModel.Message);
            }
        }

        /// <summary>
        /// Every key event is consumed by returning true. Back completes both pending sources with
        /// their negative results and dismisses the dialog directly, so Back closes even a
        /// non-cancelable dialog.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // TrySetResult does nothing on a source that is already completed, so a source
                // finished by a button keeps its result.
                _tcs?.TrySetResult(false);
                _neutralTcs?.TrySetResult(DialogResult.Cancel);
                dialog.Dismiss();
                return true;
            }

            return true;
        }

        /// <summary>
        /// This runs when a cancelable dialog is cancelled by touching outside it. It completes
        /// whichever sources are still pending with false or Cancel.
        /// </summary>
        public void OnCancel(IDialogInterface dialog)
        {
            _tcs?.TrySetResult(false);
            _neutralTcs?.TrySetResult(DialogResult.Cancel);
        }

        /// <summary>
        /// The toast view is inflated and colored on the calling thread. Only the Toast object is
        /// created and shown on the UI thread.
        /// </summary>
        public void ShowToast(string toastMessage, ToastMessageType toastType, bool longDuration = false)
        {
            var activity = TopActivity;

            if (activity == null)
            {
                return;
            }

            var toastView = activity.LayoutInflater.Inflate(Resource.Layout.TopToastView, null);
            var image = toastView.FindViewById<AppCompatImageView>(Resource.Id.ivIcon);
            var textView = toastView.FindViewById<TextView>(Resource.Id.tvMessage);
            var backgroundView = toastView.FindViewById(Resource.Id.viewBackground);

            textView.Text = toastMessage;

            // Black is the background for Info and for any type not listed in the switch.
            int backgroundColor = Resource.Color.black;

            // The icon stays invisible for every type, since no case makes it visible.
            image.Visibility = ViewStates.Invisible;

            switch (toastType)
            {
                case ToastMessageType.Info:
                    image.Visibility = ViewStates.Invisible;
                    backgroundColor = Resource.Color.black;
                    break;
                case ToastMessageType.Error:
                    backgroundColor = Resource.Color.tetched;
                    break;
                case ToastMessageType.Success:
                    backgroundColor = Resource.Color.info;
                    break;
                case ToastMessageType.Warning:
                    backgroundColor = Resource.Color.warning;
                    break;
            }

            backgroundView.SetBackgroundColor(new Color(ContextCompat.GetColor(activity, backgroundColor)));

            int letterColor = Resource.Color.white;
            // The text is white for every type.
            textView.SetTextColor(ResourcesCompat.GetColorStateList(activity.Resources, letterColor, null));

            void showToast()
            {
                var toast = new Toast(activity);
                // The toast is anchored at the bottom and stretched horizontally, with 20 dp
                // offsets converted to pixels; at a density of 2.0 each offset is 40 pixels.
                toast.SetGravity(GravityFlags.Bottom | GravityFlags.FillHorizontal, (int)DimensionHelper.DpToPixels(20), (int)DimensionHelper.DpToPixels(20));
                toast.Duration = longDuration ? ToastLength.Long : ToastLength.Short;
                toast.View = toastView;

                toast.Show();
            }

            // On the main looper the toast is shown directly; from any other thread it is posted
            // to the activity's UI thread.
            if (Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper)
            {
                showToast();
            }
            else
            {
                activity.RunOnUiThread(() => showToast());
            }
        }
    }
}

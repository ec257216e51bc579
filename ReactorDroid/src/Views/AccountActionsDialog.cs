/*
 * Shows the account actions view model as a dialog that cannot be cancelled, has no title and has
 * a transparent window. OnCreateDialog sets up the window before any content exists. OnCreateView
 * inflates a bound layout. OnStart runs after both and sets the final width from the display: 60%
 * on a tablet, 90% on a phone, with height wrapping the content.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels;
using Reactor.Droid.Adapters;
using Orientation = Android.Widget.Orientation;

namespace Reactor.Droid.Views
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(AccountActionsDialog))]
    public class AccountActionsDialog : MvxDialogFragment<AccountActionsViewModel>
    {
        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var dialog = base.OnCreateDialog(savedState);
            // With Cancelable false, back presses and touches outside the dialog do not dismiss
            // it.
            Cancelable = false;
            // RequestFeature must be called before the window's content is set, which is why it
            // runs here and not in OnCreateView.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A transparent window background lets the inflated layout's own drawing form the
            // visible edge of the dialog.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.dialog_account_actions, null);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                SetFullScreenDialog(Dialog);
            }
        }

        private void SetFullScreenDialog(Dialog dialog)
        {
            int dialogHeight = ViewGroup.LayoutParams.WrapContent;
            // Example: on a display 1080 pixels wide, a tablet gets 648 pixels and a phone 972;
            // the int cast drops any fraction.
            int dialogWidth = (int) (Context.Resources.DisplayMetrics.WidthPixels *
                                     (AppSettings.Instance.IsTablet ? 0.6 : 0.9));

            dialog.Window.SetLayout(dialogWidth, dialogHeight);
        }
    }
}

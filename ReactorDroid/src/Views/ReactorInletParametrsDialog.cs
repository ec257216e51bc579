/*
 * Shows the inlet parameters view model as an untitled dialog that back presses and outside taps
 * cannot dismiss. OnCreateDialog removes the title and turns off cancelling. OnCreateView clears
 * the window background, then binding-inflates the layout. OnStart then sets the window width from
 * the screen width.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using Reactor.Droid.Adapters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels;

namespace Reactor.Droid.Views
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(ReactorInletParametrsDialog))]
    public class ReactorInletParametrsDialog : MvxDialogFragment<ReactorInletParametrsViewModel>
    {
        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var dialog = base.OnCreateDialog(savedState);
            Cancelable = false;
            // NoTitle is requested here, before OnCreateView supplies the content, because Android
            // rejects window feature requests once content is set.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Transparent window background lets the inflated layout draw its own shape.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflating with a null parent leaves the view unattached, and the dialog fragment
            // adds it to its window.
            return this.BindingInflate(Resource.Layout.dialog_reactor_inlet_params, null);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Sizing needs the dialog window, which exists only when shown as a dialog.
            if (Dialog != null)
            {
                SetFullScreenDialog(Dialog);
            }
        }

        /// <summary>
        /// The width truncates to an int: a 1080 px phone gives 972 px, and a 1600 px tablet gives
        /// 960 px.
        /// </summary>
        private void SetFullScreenDialog(Dialog dialog)
        {
            int dialogHeight = ViewGroup.LayoutParams.WrapContent;
            // 60% of the width on tablets and 90% on phones; the height wraps the content.
            int dialogWidth = (int) (Context.Resources.DisplayMetrics.WidthPixels *
                                     (AppSettings.Instance.IsTablet ? 0.6 : 0.9));

            dialog.Window.SetLayout(dialogWidth, dialogHeight);
        }
    }
}

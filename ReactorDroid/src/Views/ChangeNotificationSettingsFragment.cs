/*
 * Shows the notification settings list inside the root view's content frame and adds it to the
 * back stack. The base fragment inflates the layout named by LayoutResource. InitRecyclerView then
 * finds the bound recycler view and adds a light grey divider. It gives the list a section adapter
 * typed on NotificationType that shares this fragment's binding context, so the rows bind against
 * the same view model as the rest of the screen.
 */
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using Reactor.Droid.Helpers;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using Reactor.Droid.Controls;
using Android.Graphics.Drawables;
using Android.Graphics;
using Reactor.Droid.Adapters;
using Reactor.Common.Enums;

namespace Reactor.Droid.Views
{
    [MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("reactor.droid.views.ChangeNotificationSettingsFragment")]
    public class ChangeNotificationSettingsFragment
        : BaseFragment<ChangeNotificationSettingsViewModel>
    {
        protected override int LayoutResource => Resource.Layout.change_notification_settings_fragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            InitRecyclerView(view);
            return view;
        }

        private void InitRecyclerView(View fragmentView)
        {
            var recyclerView = fragmentView.FindViewById<MvxRecyclerView>(Resource.Id.notification_recyclerView);
            // The last argument is 1 dp converted to pixels for the current display density, so
            // the value in pixels changes from device to device.
            var dividerItemDecoration = new DividerItemDecoration(new ColorDrawable(
                    new Color(ResourcesCompat.GetColor(Resources, Resource.Color.light_grey, null))), false, false,
                (int) DimensionHelper.DpToPixels(Resources, 1));
            recyclerView.AddItemDecoration(dividerItemDecoration);
            // The cast requires BindingContext to be an Android binding context; the adapter is
            // built from it.
            recyclerView.Adapter = new SectionAdapter<NotificationType>((IMvxAndroidBindingContext) BindingContext);
        }
    }
}

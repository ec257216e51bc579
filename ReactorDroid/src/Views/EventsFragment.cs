/*
 * Shows the events list inside the root view's content frame and adds it to the back stack. After
 * the base fragment inflates events_fragment, OnCreateView gives the recycler view a vertical
 * linear layout manager. It also adds a mid grey divider whose last argument is 8 dp converted to
 * pixels.
 */
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using Reactor.Droid.Helpers;
using Reactor.Common.Lists.Sorts;
using Reactor.Common.Lists.Filters;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;
using Android.OS;
using Android.Views;
using Android.Runtime;
using Android.Graphics.Drawables;
using Reactor.Droid.Controls;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Graphics;

namespace Reactor.Droid.Views
{
    [MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("reactor.droid.views.EventsFragment")]
    public class EventsFragment
        : BaseFragment<EventsViewModel>
    {
        protected override int LayoutResource => Resource.Layout.events_fragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            MvxRecyclerView recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.eventsRecyclerView);
            var layoutManager = new LinearLayoutManager(Context);
            // The two boolean flags are false and true here, unlike the false, false passed for
            // the notification settings list, and the colour comes from the mid_grey resource.
            var dividerItemDecoration = new DividerItemDecoration(new ColorDrawable(
                    new Color(ResourcesCompat.GetColor(Resources, Resource.Color.mid_grey, null))), false, true,
                (int) DimensionHelper.DpToPixels(Resources, 8));
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(dividerItemDecoration);
            return view;
        }
    }
}

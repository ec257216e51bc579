/*
 * Places the sort-and-filter screen in the root view model's content frame; its only member
 * supplies the layout resource for the screen.
 */
using Android.OS;
using Android.Views;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[Android.Runtime.Register("reactor.droid.views.SortAndFilterFragment")]
	public class SortAndFilterFragment : BaseFragment<SortAndFilterViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_sort_and_filter;
	}
}

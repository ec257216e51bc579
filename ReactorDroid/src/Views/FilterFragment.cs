/*
 * Runs the filter screen for FilterViewModel with a single Done menu item. Each time the menu is
 * prepared, the item's title is set from StringRes.Done. Tapping it runs the view model's done
 * command.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Common.Resources;
using Reactor.Droid.Attributes;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[global::Android.Runtime.Register("reactor.droid.views.FilterFragment")]
	public class FilterFragment : Base.BaseFragment<FilterViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_filter;
		
		protected override int? MenuResource => Resource.Menu.action_done;

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);

			menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_done)
			{
				ViewModel.DoneCommand.Execute();
			}

			// After Done, the item still goes through the base handling, and the method returns
			// whatever the base returns.
			return base.OnOptionsItemSelected(item);
		}
	}
}

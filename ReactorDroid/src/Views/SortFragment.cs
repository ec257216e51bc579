/*
 * Shows the sort screen in the root view model's content frame, with a toolbar Done item that runs
 * the view model's done command.
 */
using Android.OS;
using Android.Views;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[Android.Runtime.Register("reactor.droid.views.SortFragment")]
	public class SortFragment : BaseFragment<SortViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_sort;
		protected override int? MenuResource => Resource.Menu.menu_sort;

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);

			// The title is set again on every menu preparation from the shared string resources.
			menu.FindItem(Resource.Id.doneMenuItem).SetTitle(StringRes.Done);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.doneMenuItem)
			{
				// The base handler's result is returned even after the command has run.
				ViewModel.DoneCommand.Execute();
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}

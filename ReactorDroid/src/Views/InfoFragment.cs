/*
 * Shows the info screen as a list of sections inside the root view model's content frame, with a
 * Done toolbar item that runs the view model's reactor-name command. Creating the view adds the
 * list's divider and section adapter, and each menu preparation looks up the Done item again and
 * sets its title.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using Reactor.Common.Models.Settings;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Adapters;
using Reactor.Droid.Attributes;
using Reactor.Droid.Controls;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;
using AndroidX.Core.Content.Resources;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[Android.Runtime.Register("reactor.droid.views.InfoFragment")]
	public class InfoFragment : BaseFragment<InfoViewModel>
	{
		private IMenuItem _doneMenuItem;

		protected override int LayoutResource => Resource.Layout.fragment_info;
		protected override int? MenuResource => Resource.Menu.menu_info;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = base.OnCreateView(inflater, container, savedInstanceState);
			InitRecyclerView(view);
			return view;
		}

		private void InitRecyclerView(View fragmentView)
		{
			var recyclerView = fragmentView.FindViewById<MvxRecyclerView>(Resource.Id.infoList);
			// The divider is 1 dp converted to pixels, so its thickness scales with screen
			// density; the two false flags are passed to the project's decoration as they stand.
			var dividerItemDecoration = new Controls.DividerItemDecoration
				(new ColorDrawable(new Android.Graphics.Color(ResourcesCompat.GetColor(Resources, Resource.Color.divider2, null))),
				false, false, (int)DimensionHelper.DpToPixels(Resources, 1));
			recyclerView.AddItemDecoration(dividerItemDecoration);

			// The adapter takes the fragment's BindingContext, so its section rows bind within the
			// fragment's binding context.
			recyclerView.Adapter = new SectionAdapter<InfoSectionType>(BindingContext);
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);
			_doneMenuItem = menu.FindItem(Resource.Id.doneMenuItem);
			_doneMenuItem.SetTitle(StringRes.Done);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.doneMenuItem)
			{
				// The command runs first, and the result still comes from the base handler rather
				// than a fixed true.
				ViewModel.ChangeReactorNameCommand.Execute();
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}

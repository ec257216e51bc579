/*
 * Hosts the drawer's navigation menu and keeps the drawer in step with the selection: the view
 * model's selected item is bound onto SelectedMenuItem, whose setter closes an open drawer. On
 * resume, when a deep-link URL is pending, it waits, checks whether the content frame still shows
 * the selected item's page, and passes the deep-link service either that item's menu type or null.
 * NavigationTemplateSelector maps each menu row type to a layout id.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using System;
using System.Threading.Tasks;
using Reactor.Common.Services;
using AndroidX.Core.Content;

namespace Reactor.Droid.Views
{
	[MvxFragmentPresentation(typeof(RootViewModel), Resource.Id.container_frame, false, popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
	[Android.Runtime.Register("reactor.droid.views.MenuFragment")]
	public class MenuFragment : MvxFragment<MenuViewModel>
	{
		private MenuItemViewModel _selectedMenuItem;

		public MenuItemViewModel SelectedMenuItem
		{
			get => _selectedMenuItem;
			set
			{
				_selectedMenuItem = value;

				// The drawer is closed only when the host is a RootActivity whose drawer is open
				// at the start edge; in every other case the setter just stores the value.
				if (Activity is RootActivity rootActivity && rootActivity.DrawerLayout != null && rootActivity.DrawerLayout.IsDrawerOpen((int)GravityFlags.Start))
				{
					rootActivity.DrawerLayout.CloseDrawers();
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// The layout is inflated with a null parent, so it is not attached here; the returned
			// view is what the fragment shows.
			var view = this.BindingInflate(Resource.Layout.fragment_menu, null);

			Bind();

			return view;
		}

		public override async void OnResume()
		{
			base.OnResume();

			var menuType = ViewModel?.SelectedMenuItem?.MenuType;

			if (!string.IsNullOrEmpty(DeepLinkingService.Url))
			{
				// The fixed delay runs before the content frame is inspected, so the check sees
				// the frame as it is after the wait.
				await Task.Delay(850);
				if (Activity is RootActivity rootActivity && menuType != null)
				{
					if (rootActivity.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame) is MvxFragment fragment)
					{
						// Example: if the selected item's page view model type differs from the
						// view model of the fragment now in the content frame, menuType becomes
						// null; if no MvxFragment is found there, the selected type is kept.
						if (ViewModel.GetMenuItemViewModelByType(menuType.Value).NavigateViewModelType != fragment.ViewModel.GetType())
						{
							menuType = null;
						}
					}
				}

				await DeepLinkingService.Instance.TryNavigateToTarget(menuType);
			}
		}

		private void Bind()
		{
			this.CreateBinding(this)
				.To((MenuViewModel data) => data.SelectedMenuItem)
				.For(v => v.SelectedMenuItem)
				.Apply();
		}
	}

	public class NavigationTemplateSelector : MvxTemplateSelector<BaseMenuItemViewModel>
	{
		/// <summary>
		/// SelectItemViewType already returns a layout id, so the view type doubles as the layout
		/// id; unknown item types get 0.
		/// </summary>
		public override int GetItemLayoutId(int fromViewType) => fromViewType;

		protected override int SelectItemViewType(BaseMenuItemViewModel forItemObject)
		{
			if (forItemObject is MenuItemViewModel)
			{
				return Resource.Layout.reactor_select_list_item;
			}
			else if (forItemObject is MenuItemHeaderViewModel)
			{
				return Resource.Layout.menu_list_header_item;
			}
			else
			{
				return 0;
			}
		}
	}
}

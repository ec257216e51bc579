/*
 * Runs the main reactor list screen. It has a recycler with swipe-left to delete and dividers, a
 * tab strip of filters, and a toolbar menu for account actions and sort/filter. OnCreateView
 * builds the recycler and tabs, then binds the view model's IsSortIconActive and NewReactorIndex
 * to properties here. Their setters swap the filter icon and scroll to a newly added reactor. The
 * menu is kept in _menu when created, because the icon value can arrive before the menu exists;
 * OnCreateOptionsMenu then applies the view model's current value.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels;
using Reactor.Droid.Controls;
using Reactor.Droid.Helpers;
using Reactor.Droid.Interfaces;
using Reactor.Droid.Swipes;
using Reactor.Droid.Views.Base;
using Galbenix.Reactor.ViewModels;
using DashboardViewModel = Galbenix.Reactor.ViewModels.DashboardViewModel;
using DividerItemDecoration = Reactor.Droid.Controls.DividerItemDecoration;
using View = Android.Views.View;

namespace Reactor.Droid.Views
{
	[MvxFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, false, popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
	[global::Android.Runtime.Register("reactor.droid.views.DashboardFragment")]
	public class DashboardFragment : BaseFragment<DashboardViewModel>, IRecyclerItemTouchHelperListener
	{
		private bool _isSortIconActive;

		private MvvmCross.DroidX.RecyclerView.MvxRecyclerView _reactorRecycler;
		private IMenu _menu;
		/// <summary>
		/// This holds the last index received through the binding. Setting it scrolls the list.
		/// </summary>
		private int _newReactorIndex;

		protected override int LayoutResource => Resource.Layout.fragment_dashboard;
		protected override int? MenuResource => Resource.Menu.action_sort_and_filter;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			View view = base.OnCreateView(inflater, container, savedInstanceState);

			InitRecyclerView(view);
			InitFilterTabLayout(view);
			Bind();

			return view;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);

			_menu = menu;

			UpdateFilterMenuIcon(ViewModel.IsSortIconActive);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.action_account:
					ViewModel.ShowAccountActionsCommand.Execute();
					return true;

				case Resource.Id.action_sort:
					ViewModel.ShowSortAndFilterCommand.Execute();
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private void InitFilterTabLayout(View view)
		{
			var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);

			tabLayout.TabSelected += TabLayoutOnTabSelected;

			foreach (string filterName in ViewModel.FilterTypesNames)
			{
				var tab = tabLayout.NewTab().SetText(filterName);
				// A tab starts selected when the current filter's index in FilterTypes equals the
				// name's index in FilterTypesNames, so both arrays must list filters in the same
				// order. For example, a current filter at index 2 selects the third name's tab. If
				// a name repeats, IndexOf matches only its first occurrence.
				bool isSelectedTab = Array.IndexOf(ViewModel.FilterTypes, ViewModel.CurrentFilterType) == Array.IndexOf(ViewModel.FilterTypesNames, filterName);

				tabLayout.AddTab(tab, isSelectedTab);
			}
		}

		private void TabLayoutOnTabSelected(object o, TabLayout.TabSelectedEventArgs tabSelectedEventArgs)
		{
			// The tab position is passed as the filter index, which holds because tabs are added
			// in FilterTypesNames order.
			ViewModel.ChangeFilter(tabSelectedEventArgs.Tab.Position);
		}

		private void InitRecyclerView(View fragmentView)
		{
			_reactorRecycler = fragmentView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recyclerView);

			// The callback allows no drag directions (0) and only left swipes, and reports each
			// swipe to OnSwiped on this fragment.
			var itemTouchHelper = new ItemTouchHelper(new DashboardReactorSwipeCallback(0, ItemTouchHelper.Left, this));

			itemTouchHelper.AttachToRecyclerView(_reactorRecycler);

			var dividerItemDecoration = new DividerItemDecoration(
				new ColorDrawable(new Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(
					Resources,
					Resource.Color.divider_stoke,
					null))),
				false,
				true,
				(int) DimensionHelper.DpToPixels(Resources, 1.5f));

			_reactorRecycler.AddItemDecoration(dividerItemDecoration);
		}

		public async void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction, int position)
		{
			// When the view model's dialog call returns false, NotifyItemChanged rebinds the row
			// at that position, which brings the swiped row back into view.
			if (!(await ViewModel.ShowDeleteDialogAndDeleteReactor(position)))
			{
				((MvvmCross.DroidX.RecyclerView.MvxRecyclerAdapter) _reactorRecycler.Adapter).NotifyItemChanged(position);
			}
		}

		public bool IsSortIconActive
		{
			get => _isSortIconActive;
			set
			{
				_isSortIconActive = value;

				UpdateFilterMenuIcon(_isSortIconActive);
			}
		}

		private void UpdateFilterMenuIcon(bool isSortIconActive)
		{
			// _menu is null until OnCreateOptionsMenu runs. The early return leaves the icon for
			// that method to set.
			IMenuItem menuItem = _menu?.FindItem(Resource.Id.action_sort);

			if (menuItem == null)
			{
				return;
			}

			menuItem.SetIcon(isSortIconActive ? Resource.Drawable.ic_filter_active : Resource.Drawable.ic_filter);
		}

		private void Bind()
		{
			var set = this.CreateBinding(this);

			// Both bindings flow from the view model into this fragment's properties, whose
			// setters do the UI work.
			set.To((DashboardViewModel data) => data.IsSortIconActive).For(v => v.IsSortIconActive).Apply();
			set.To((DashboardViewModel data) => data.NewReactorIndex).For(v => v.NewReactorIndex).Apply();
		}

		public int NewReactorIndex
		{
			get => _newReactorIndex;
			set
			{
				_newReactorIndex = value;
				// A value arriving before the recycler is found is stored but does not scroll.
				if (_reactorRecycler != null)
				{
					_reactorRecycler.SmoothScrollToPosition(_newReactorIndex);
				}
			}
		}
	}
}

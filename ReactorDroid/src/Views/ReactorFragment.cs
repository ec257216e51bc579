/*
 * Drives the reactor dashboard: two tank views labelled by channel, a hose pressure view, a pump
 * switch, and an event list that is laid out in reverse and dismissed by swiping. Bindings set in
 * OnViewCreated push pump mode, pump state and two flags from the view model into properties here;
 * the active-event and yield-calculator flags choose the colour of the toolbar overflow icon. The
 * menu button and the floating no-controls button each open a bottom sheet of actions, kept in one
 * field so OnPause can dismiss the latest, and the button's click handler lives only between
 * OnStart and OnStop.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Reactor.Common.Enums;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Reactor.Droid.Adapters;
using Reactor.Droid.Attributes;
using Reactor.Droid.Controls;
using Reactor.Droid.Helpers;
using Reactor.Droid.Interfaces;
using Reactor.Droid.Swipes;
using Reactor.Droid.Views.Base;
using Reactor.Droid.Views.Dialogs;
using System;
using AndroidX.Core.Content.Resources;
using AndroidX.AppCompat.App;
using Google.Android.Material.FloatingActionButton;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[Android.Runtime.Register("ReactorFragment")]
	public class ReactorFragment : BaseFragment<ReactorViewModel>, IRecyclerItemTouchHelperListener
	{
		private SwitchCompat _pumpButton;
		private PumpMode _currentPumpMode;
		private bool _isActiveEvent;
		private MvxRecyclerView _eventList;
		private HosePressureInfoView _hosePressure;
		private bool _yieldCalculatorIsRunning;
		private IMenu _menu;
		private MenuBottomSheetDialog<ReactorItemActionSheetViewModel> _dialog;
		private FloatingActionButton _noControlsButton;

		protected override int LayoutResource => Resource.Layout.fragment_reactor;
		protected override int? MenuResource => Resource.Menu.menu_reactor;
		/// <summary>
		/// A null subtitle counts as empty, so the subtitle is shown only when the view model has
		/// non-empty text.
		/// </summary>
		protected override bool SubTitleVisible => !String.IsNullOrEmpty(ViewModel.PageSubTitle);

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = base.OnCreateView(inflater, container, savedInstanceState);

			// Each tank view is told its channel in code, so the same view type serves both the
			// top and bottom tank.
			view.FindViewById<TankInfoView>(Resource.Id.topTankInfo).Channel = Channel.Top;
			view.FindViewById<TankInfoView>(Resource.Id.bottomTankInfo).Channel = Channel.Bottom;

			_hosePressure = view.FindViewById<HosePressureInfoView>(Resource.Id.reactorHosePressure);

			_pumpButton = view.FindViewById<SwitchCompat>(Resource.Id.pumpButton);
			InitEventList(view);

			_noControlsButton = view.FindViewById<FloatingActionButton>(Resource.Id.floatingButtonNoControls);
			return view;
		}

		private void InitEventList(View view)
		{
			_eventList = view.FindViewById<MvxRecyclerView>(Resource.Id.eventList);
			_eventList.Adapter = new DashboardEventAdapter(BindingContext, Context);

			var dividerItemDecoration = new Controls.DividerItemDecoration(new ColorDrawable(new Android.Graphics.Color(ResourcesCompat.GetColor(Resources, Resource.Color.divider, null))),
				true, false, (int)DimensionHelper.DpToPixels(Resources, 1));
			_eventList.AddItemDecoration(dividerItemDecoration);

			// ReverseLayout puts item 0 at the bottom edge of the vertical list, and StackFromEnd
			// is set with it.
			var layoutManager = new LinearLayoutManager(Context)
			{
				ReverseLayout = true,
				StackFromEnd = true
			};

			_eventList.SetLayoutManager(layoutManager);

			// Left and right swipes are passed in, and this fragment is given as the listener,
			// which is where OnSwiped is implemented.
			var dashboardEventCallback = new DashboardEventListCallback(0, ItemTouchHelper.Left | ItemTouchHelper.Right, this);
			var touchDismissEventHelper = new ItemTouchHelper(dashboardEventCallback);
			touchDismissEventHelper.AttachToRecyclerView(_eventList);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var bindingSet = this.CreateBindingSet<ReactorFragment, ReactorViewModel>();
			bindingSet.Bind(this).For(v => v.CurrentPumpMode).To(vm => vm.CurrentPumpMode);
			bindingSet.Bind(this).For(v => v.IsActiveEvent).To(vm => vm.IsActiveEvent);
			bindingSet.Bind(this).For(v => v.IsPumpWorks).To(vm => vm.IsPumpWorks);
			bindingSet.Bind(this).For(v => v.YieldCalculatorIsRunning).To(vm => vm.YieldCalculatorIsRunning);

			bindingSet.Apply();
		}
		public override void OnStart()
		{
			base.OnStart();
			// Adding here and removing in OnStop pairs the subscription, so repeated start/stop
			// cycles do not stack handlers and one tap opens one dialog.
			_noControlsButton.Click += AssignReactor;
		}

		public override void OnStop()
		{
			base.OnStop();
			_noControlsButton.Click -= AssignReactor;
		}

		public bool IsPumpWorks
		{
			// Reads and writes the switch directly, so _pumpButton must already be found in
			// OnCreateView before OnViewCreated applies the bindings.
			get => _pumpButton.Checked;
			set => _pumpButton.Checked = value;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			// The menu is kept so later binding updates can recolor the overflow icon; updates
			// before menu creation are applied here.
			_menu = menu;
			UpdateToolbar3DotsIcon();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menuButton)
			{
				// Each tap builds a new dialog from the toolbar source and replaces _dialog, so
				// only the most recent dialog is dismissed in OnPause; returning true marks the
				// item handled.
				_dialog = new MenuBottomSheetDialog<ReactorItemActionSheetViewModel>(ViewModel.MenuToolbarSource, Resource.Layout.menu_bottom_sheet_dialog_item);
				_dialog.Show(((AppCompatActivity)Context).SupportFragmentManager, "MenuBottomSheetDialog");
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public PumpMode CurrentPumpMode
		{
			get => _currentPumpMode;
			set
			{
				_currentPumpMode = value;
				// The value is stored even before the hose pressure view exists, and is forwarded
				// only once it has been found.
				if (_hosePressure != null)
				{
					_hosePressure.CurrentPumpMode = value;
				}
			}
		}

		public bool YieldCalculatorIsRunning
		{
			get => _yieldCalculatorIsRunning;
			set
			{
				_yieldCalculatorIsRunning = value;
				UpdateToolbar3DotsIcon();
			}
		}

		public bool IsActiveEvent
		{
			get => _isActiveEvent;
			set
			{
				_isActiveEvent = value;
				UpdateToolbar3DotsIcon();
			}
		}

		private void UpdateToolbar3DotsIcon()
		{
			// Example: active event true and calculator false gives the red icon; both false gives
			// black. Before OnCreateOptionsMenu, _menu is null and nothing changes.
			var isHighlighted = IsActiveEvent || YieldCalculatorIsRunning;
			_menu?.FindItem(Resource.Id.menuButton)?.SetIcon(isHighlighted ? Resource.Drawable.more_vert_red : Resource.Drawable.more_vert_black);
		}

		public void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction, int position)
		{
			try
			{
				// The index comes from the holder's adapter position, not the position argument;
				// any failure, such as an index outside Events, is logged instead of thrown.
				var index = viewHolder.AdapterPosition;
				ViewModel.RemoveEventCommand.Execute(ViewModel.Events[index]);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IMvxLog>().Error("OnSwiped error. " + ex.Message);
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			// Dismisses whichever dialog was shown last so it does not stay open after the
			// fragment pauses.
			_dialog?.Dismiss();
		}

		protected override void Bind()
		{
			// The subtitle binding is added after the base bindings have been set up.
			base.Bind();

			var bindingSet = this.CreateBindingSet<ReactorFragment, ReactorViewModel>();
			bindingSet.Bind(this).For(v => v.SubTitleText).To(vm => vm.PageSubTitle);
			bindingSet.Apply();
		}

		private void AssignReactor(object sender, EventArgs e)
		{
			// The same kind of dialog as the toolbar menu, filled from the view model's assign
			// source instead of the toolbar source.
			_dialog = new MenuBottomSheetDialog<ReactorItemActionSheetViewModel>(ViewModel.GetAssignElementsSource(), Resource.Layout.menu_bottom_sheet_dialog_item);
			_dialog.Show(((AppCompatActivity)Context).SupportFragmentManager, "MenuBottomSheetDialog");
		}
	}
}

/*
 * Runs a dialog for picking a pump mode, showing the current mode by swapping each button's icon
 * and its label's text color. CurrentPumpMode and IsHydraulic act as binding targets. OnCreateView
 * seeds the mode once after finding the views, then OnViewCreated binds both properties to the
 * view model so later changes redraw the dialog. IsHydraulic hides the auto button group and
 * changes the window width, and OnStart applies that width again. Every stop of the dialog runs
 * the view model's cancel command.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Enums;
using Reactor.Common.ViewModels;
using AndroidX.Core.Content.Resources;

namespace Reactor.Droid.Views
{
	[MvxDialogFragmentPresentation]
	public class ChangePumpModeView : MvxDialogFragment<ChangePumpModeViewModel>
	{
		private ImageButton _sprayButton;
		private ImageButton _jogButton;
		private ImageButton _parkButton;
		private PumpMode _currentPumpMode;

		private bool _isHydraulic;

		private TextView _sprayTextView;
		private TextView _jogTextView;
		private TextView _parkTextView;

		/// <summary>
		/// These are density-independent widths. SetWindowWidth multiplies them by ScaledDensity,
		/// so 300 at a scaled density of 2.0 gives a 600-pixel window.
		/// </summary>
		private const int WidthForHydraulic = 250;
		private const int WidthForNonHydraulic = 300;

		public ChangePumpModeView()
		{
		}

		/// <summary>
		/// This constructor is used by the Xamarin runtime when it wraps an existing Java instance
		/// of this fragment.
		/// </summary>
		protected ChangePumpModeView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.change_pump_mode_view, null);

			_sprayButton = view.FindViewById<ImageButton>(Resource.Id.sprayButton);
			_jogButton = view.FindViewById<ImageButton>(Resource.Id.jogButton);
			_parkButton = view.FindViewById<ImageButton>(Resource.Id.parkButton);

			_sprayTextView = view.FindViewById<TextView>(Resource.Id.sprayTextView);
			_jogTextView = view.FindViewById<TextView>(Resource.Id.jogTextView);
			_parkTextView = view.FindViewById<TextView>(Resource.Id.parkTextView);

			// This assignment must follow the FindViewById calls, because the setter's
			// null-conditional calls would otherwise skip every icon and label.
			CurrentPumpMode = ViewModel.CurrentPumpMode;

			Dialog.Window.SetBackgroundDrawableResource(Resource.Drawable.blue_alert_shape);

			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var bindingSet = this.CreateBindingSet<ChangePumpModeView, ChangePumpModeViewModel>();

			bindingSet.Bind(this).For(v => v.CurrentPumpMode).To(vm => vm.CurrentPumpMode);
			bindingSet.Bind(this).For(v => v.IsHydraulic).To(vm => vm.IsHydraulic);

			bindingSet.Apply();
		}

		public override void OnStart()
		{
			base.OnStart();

			SetWindowWidth(IsHydraulic);
		}

		public bool IsHydraulic
		{
			get => _isHydraulic;
			set
			{
				_isHydraulic = value;

				// View is available here because the binding that calls this setter is applied in
				// OnViewCreated, after OnCreateView has returned the view.
				var autoButtonWrapper = View.FindViewById<ViewGroup>(Resource.Id.autoButtonWrapper);
				if (autoButtonWrapper != null)
				{
					// When hydraulic is set, the auto button group is hidden and the window
					// shrinks to the 250 width.
					autoButtonWrapper.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
				}

				SetWindowWidth(value);
			}
		}

		private void SetWindowWidth(bool isHydraulic)
		{
			var width = isHydraulic ? WidthForHydraulic : WidthForNonHydraulic;

			Dialog.Window.SetLayout((int) (Context.Resources.DisplayMetrics.ScaledDensity * width), ViewGroup.LayoutParams.WrapContent);
		}

		public PumpMode CurrentPumpMode
		{
			get => _currentPumpMode;
			set
			{
				_currentPumpMode = value;

				_sprayButton?.SetImageResource(value == PumpMode.Spray
					? Resource.Drawable.ic_spray_icon_pressed
					: Resource.Drawable.ic_spray_icon);

				_jogButton?.SetImageResource(value == PumpMode.Jog
					? Resource.Drawable.ic_jog_icon_pressed
					: Resource.Drawable.ic_jog_icon);

				// Calibrate and Park both highlight the park button, and the park label follows
				// the same rule.
				_parkButton?.SetImageResource(value == PumpMode.Calibrate || value == PumpMode.Park
					? Resource.Drawable.ic_park_icon_pressed
					: Resource.Drawable.ic_park_icon);

				// Both colors are looked up on every assignment, with no theme applied.
				Color placeholderColor = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.placeholder_color, null));
				Color selectedColor = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.secondaryText, null));

				_sprayTextView?.SetTextColor(value == PumpMode.Spray ? selectedColor : placeholderColor);
				_jogTextView?.SetTextColor(value == PumpMode.Jog ? selectedColor : placeholderColor);
				_parkTextView?.SetTextColor(value == PumpMode.Calibrate || value == PumpMode.Park
					? selectedColor
					: placeholderColor);
			}
		}

		public override void OnStop()
		{
			base.OnStop();

			// Dismissing the dialog or leaving the app both stop it and run the cancel command. A
			// null view model skips the command.
			ViewModel?.CancelCommand.Execute();
		}
	}
}

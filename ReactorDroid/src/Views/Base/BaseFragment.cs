/*
 * Base class for the app's MvvmCross fragments, which share the host activity's toolbar and an
 * optional options menu. OnCreateView inflates the subclass layout with bindings, switches the
 * toolbar logo and subtitle, then calls the virtual Bind, whose base form binds the view model's
 * PageTitle to the toolbar title. When the subclass supplies MenuResource, OnCreateOptionsMenu
 * inflates that menu. Back presses are passed to the view model, and OnStart logs a screen_view
 * analytics event. The toolbar members expect the host activity to be a RootActivity whose toolbar
 * holds the logo and subtitle views.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;
using Reactor.Droid.Interfaces;
using Reactor.Droid.Views.Fragments;
using IMvxFragmentView = MvvmCross.Platforms.Android.Views.IMvxFragmentView;

namespace Reactor.Droid.Views.Base
{
	public abstract class BaseFragment<T> : MvxFragment, IFragmentBackNavigation, IMvxFragmentView
		where T : IBaseViewModel
	{
		public T ViewModel
		{
			// The binding context stores the view model untyped, so the getter casts it back to T.
			get => (T) base.ViewModel;
			set => base.ViewModel = value;
		}

		/// <summary>
		/// The `as` cast gives null under another activity type, and the toolbar members below use
		/// it without a check.
		/// </summary>
		protected RootActivity RootActivity => Activity as RootActivity;

		protected abstract int LayoutResource { get; }

		/// <summary>
		/// Null means OnCreateOptionsMenu inflates nothing.
		/// </summary>
		protected virtual int? MenuResource => null;

		protected BaseFragment()
		{
			// RetainInstance keeps this instance across configuration changes, and HasOptionsMenu
			// lets Android call OnCreateOptionsMenu.
			RetainInstance = true;
			HasOptionsMenu = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentView = this.BindingInflate(LayoutResource, null);
            
			// The plain logo shows only on the dashboard; every other screen gets the lined logo
			// instead.
			DisplayLogoInToolbar(this is DashboardFragment);
			DisplaySubTitle(SubTitleVisible);

			// Bind is virtual, so an override runs here. A subclass that declares its own private
			// Bind only hides this one and has to call it itself.
			Bind();

			return fragmentView;
		}

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (MenuResource != null)
            {
                inflater.Inflate(MenuResource.Value, menu);
            }

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public virtual Task<bool> OnBackPressed()
        {
            return ViewModel.OnBackPressed();
        }

        protected virtual void Bind()
		{
			this.CreateBinding()
				.To<IBaseViewModel>(data => data.PageTitle)
				.For(v => v.PageTitle)
				.Apply();
		}

		public string PageTitle
		{
			// Gives an empty string when the toolbar has no title view, so the binding never reads
			// null.
			get => RootActivity.ToolbarTitle?.Text ?? string.Empty;
			set
			{
				if (RootActivity.ToolbarTitle != null)
				{
					RootActivity.ToolbarTitle.Text = value;
				}
			}
		}

		protected void SetActionBar(View view, string title)
		{
		}
		public void DisplayLogoInToolbar(bool isDisplay)
		{
            // Exactly one of the two logo views is visible at a time.
            RootActivity.Toolbar.FindViewById(Resource.Id.Logo).Visibility = isDisplay ? ViewStates.Visible : ViewStates.Gone;
            RootActivity.Toolbar.FindViewById(Resource.Id.LogoWithLine).Visibility = isDisplay ? ViewStates.Gone : ViewStates.Visible;
		}

		private void DisplaySubTitle(bool isDisplay)
		{
			var subtitleTextView = RootActivity.Toolbar.FindViewById<TextView>(Resource.Id.Subtitle);
			if (subtitleTextView != null)
				subtitleTextView.Visibility = isDisplay ? ViewStates.Visible : ViewStates.Gone;
		}

		protected virtual bool SubTitleVisible => false;

		public string SubTitleText
		{
			get => RootActivity.Toolbar.FindViewById<TextView>(Resource.Id.Subtitle)?.Text ?? string.Empty;
			set
			{
				var subTitleTextView = RootActivity.Toolbar.FindViewById<TextView>(Resource.Id.Subtitle);
				if(subTitleTextView != null)
				subTitleTextView.Text = value;
			}
		}
        public override void OnStart()
        {
            base.OnStart();
            // Example: on SelectCompanyFragment, screen_class is "SelectCompanyFragment" and
            // screen_name is whatever page title the view model holds.
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent("screen_view", new System.Collections.Generic.Dictionary<object, object>()
            {
                {"screen_name", ViewModel.PageTitle },
                {"screen_class", GetType().Name }
            });
        }
    }
}

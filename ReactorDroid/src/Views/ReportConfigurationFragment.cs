/*
 * Runs the report configuration screen. After the base class inflates the layout, its items
 * recycler gets a divider in the divider_stoke color that is 1 dp thick.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Controls;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;
using Color = Android.Graphics.Color;
using Resource = Reactor.Droid.Resource;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[global::Android.Runtime.Register("ReportConfigurationFragment")]
	public class ReportConfigurationFragment : BaseFragment<ReportConfigurationViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_report_configuration;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);

			InitRecyclerView(view);

			return view;
		}

		private void InitRecyclerView(View fragmentView)
		{
			var itemsRecycler = fragmentView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.itemsRecyclerView);
			// This divider differs from the language list's in its second flag and in the
			// divider_stoke color. The thickness is converted from dp to pixels through
			// DimensionHelper.
			var dividerItemDecoration = new DividerItemDecoration(
				new ColorDrawable(new Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(
					Resources,
					Resource.Color.divider_stoke,
					null))),
				false,
				false,
				(int) DimensionHelper.DpToPixels(Resources, 1));

			itemsRecycler.AddItemDecoration(dividerItemDecoration);
		}
	}
}

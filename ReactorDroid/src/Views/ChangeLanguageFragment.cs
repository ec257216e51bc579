/*
 * Shows the language list from ChangeLanguageViewModel in the root view's content frame. After the
 * base class inflates the layout, it adds a divider in the fadedHr color between the list's rows.
 */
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
	[global::Android.Runtime.Register("reactor.droid.views.ChangeLanguageFragment")]
	public class ChangeLanguageFragment : BaseFragment<ChangeLanguageViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_change_language;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);

			var itemsRecycler = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.itemsRecyclerView);
			// The thickness is given as 1 dp and converted to pixels through DimensionHelper, so
			// the line keeps its size across screen densities. The color is resolved from
			// resources with no theme.
			var dividerItemDecoration = new DividerItemDecoration(
				new ColorDrawable(new Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(
					Resources,
					Resource.Color.fadedHr,
					null))),
				false,
				true,
				(int) DimensionHelper.DpToPixels(Resources, 1));

			itemsRecycler.AddItemDecoration(dividerItemDecoration);

			return view;
		}
	}
}

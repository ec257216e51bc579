/*
 * Runs the terms of use screen. The view model's TermsOfUseText is converted from HTML and placed
 * in the text view.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;
using Resource = Reactor.Droid.Resource;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[Register("SettingsTermsOfUseFragment")]
	public class SettingsTermsOfUseFragment : BaseFragment<SettingsTermsOfUseViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_settings_terms_of_use;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);

			// The text is set once when the view is created, so later changes to TermsOfUseText do
			// not appear until the view is rebuilt.
			view.FindViewById<TextView>(Resource.Id.tvTermsOfUse).SetText(HtmlHelper.FromHtml(ViewModel.TermsOfUseText), TextView.BufferType.Normal);

			return view;
		}
	}
}

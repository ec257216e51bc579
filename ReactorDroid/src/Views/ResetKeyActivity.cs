/*
 * Runs the portrait-only activity for ResetKeyViewModel. Only the layout is specified here;
 * everything else comes from the base activity.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;

namespace Reactor.Droid.Views
{
	[MvxActivityPresentation]
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ResetKeyActivity : BaseActivity<ResetKeyViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_reset_key;
	}
}

/*
 * Portrait activity presented as a full MvvmCross activity for AssignReactorViewModel, showing the
 * assign-reactor layout through the typed base class.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;

namespace Reactor.Droid.Views
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AssignReactorActivity : BaseActivity<AssignReactorViewModel>
    {
        protected override int LayoutResource => Resource.Layout.activity_assign_reactor;
    }
}

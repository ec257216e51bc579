/*
 * Shows the list of country codes in an activity locked to portrait and scrolls it to the selected
 * entry each time the activity resumes. OnCreate keeps a reference to the recycler view.
 * ScrollToSelected finds the first item flagged Selected and scrolls the layout manager to it.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Droid.Views.Base;
using Object = Java.Lang.Object;

namespace Reactor.Droid.Views
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CountryCodesActivity : BaseActivity<CountryCodesViewModel>
    {
        private RecyclerView _recyclerView;

        protected override int LayoutResource => Resource.Layout.activity_country_codes;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.country_codes_recycler);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ScrollToSelected();
        }

        private void ScrollToSelected()
        {
            // If several items are flagged Selected, the first one wins.
            var position = ViewModel.CountryCodesSource.IndexOf(
                ViewModel.CountryCodesSource.FirstOrDefault(i => i.Selected));

            var layoutManager = (LinearLayoutManager) _recyclerView.GetLayoutManager();
            // The offset of 20 pixels leaves a gap above the selected row so it is not pinned
            // against the top edge.
            layoutManager.ScrollToPositionWithOffset(position, 20);
        }
    }
}

/*
 * Runs the personal info screen with three swipeable tabs. A view pager builds its pages from
 * entries 0 to 2 of PersonalInfoTabsSource, pairing each entry with its own fragment type and
 * using the entry's Title as the tab label. The tab layout is linked to the pager once the adapter
 * is in place.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.Tabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Droid.Adapters;
using Reactor.Droid.Converters;
using Reactor.Droid.Views.Base;
using Resource = Reactor.Droid.Resource;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;

namespace Reactor.Droid.Views
{
	[MvxFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame,
		true, popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
	[Register("PersonalInfoFragment")]
	public class PersonalInfoFragment : BaseFragment<PersonalInfoViewModel>
	{
		private ViewPager _pager;
		private TabLayout _tabLayout;

		protected override int LayoutResource => Resource.Layout.fragment_personal_info;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = base.OnCreateView(inflater, container, savedInstanceState);
			
			// InitViewPager runs first so the pager already has its adapter when
			// SetupWithViewPager reads the page titles.
			InitViewPager(view);

			_tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
			_tabLayout.SetupWithViewPager(_pager);

			return view;
		}

		private void InitViewPager(View view)
		{
			_pager = view.FindViewById<ViewPager>(Resource.Id.pager);

			// A limit of 3 exceeds the number of neighbours any of the three pages has, so every
			// page stays created while switching tabs.
			_pager.OffscreenPageLimit = 3;

			// Indexing 0 to 2 requires PersonalInfoTabsSource to hold at least three entries, in
			// the same order as these fragment types.
			var items = new List<MvxFragmentStatePagerAdapter.FragmentInfo>
			{
				new MvxFragmentStatePagerAdapter.FragmentInfo
				{
					FragmentType = typeof(Reactor.Droid.Views.Fragments.PersonalInfoTabFragment),
					Title = ViewModel.PersonalInfoTabsSource[0].Title,
					ViewModel = ViewModel.PersonalInfoTabsSource[0]
				},
				new MvxFragmentStatePagerAdapter.FragmentInfo
				{
					FragmentType = typeof(Reactor.Droid.Views.Fragments.PersonalInfoCompaniesTabFragment),
					Title = ViewModel.PersonalInfoTabsSource[1].Title,
					ViewModel = ViewModel.PersonalInfoTabsSource[1]
				},
				new MvxFragmentStatePagerAdapter.FragmentInfo
				{
					FragmentType = typeof(Reactor.Droid.Views.Fragments.PersonalInfoInvitationsTabFragment),
					Title = ViewModel.PersonalInfoTabsSource[2].Title,
					ViewModel = ViewModel.PersonalInfoTabsSource[2]
				}
			};

			// The child fragment manager is used, so the pages belong to this fragment.
			_pager.Adapter = new MvxFragmentStatePagerAdapter(Activity, ChildFragmentManager,
				items);
		}
	}
}

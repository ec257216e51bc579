/*
 * Lets the user pick several values for a report configuration setting from a bound list. The base
 * class inflates the layout and menu, and this class then gives the recycler view its multi-select
 * cell template. Done runs the view model's DoneCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.ReportConfigurations;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views.Fragments
{
    [MvxAnimationFragmentPresentation(
        typeof(RootViewModel),
        Resource.Id.RootFrameLayout)]
    [Register("ConfigurationMultiSelectFragment")]
    public class ConfigurationMultiSelectFragment : BaseFragment<ConfigurationMultiSelectViewModel>
    {
        protected override int LayoutResource => Resource.Layout.fragment_configuration_multi_select;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);

            // Needs the inflated view from the base, so it runs after base.OnCreateView.
            InitRecyclerView(fragmentView);

            return fragmentView;
        }

        private void InitRecyclerView(View fragmentView)
        {
            var recyclerView = fragmentView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.Recycler_View);
            // The recycler view draws each bound item with this cell layout.
            recyclerView.ItemTemplateId = Resource.Layout.cell_configuration_multi_select_enum;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Relabels the menu's Done item from the string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            // Done still reaches the base handler after the command runs.
            return base.OnOptionsItemSelected(item);
        }
    }
}

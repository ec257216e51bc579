/*
 * Lets the user pick one value for a report configuration setting from a bound list. It reuses the
 * multi-select screen layout and swaps only the cell template for a single-select one. The
 * close-and-save menu's Done item runs the view model's DoneCommand.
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
    [Register("ConfigurationSingleSelectFragment")]
    public class ConfigurationSingleSelectFragment : BaseFragment<ConfigurationSingleSelectViewModel>
    {
        /// <summary>
        /// This is the same screen layout as the multi-select fragment; only the cell template
        /// below differs.
        /// </summary>
        protected override int LayoutResource => Resource.Layout.fragment_configuration_multi_select;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);

            // Runs after the base has inflated the layout, because it looks up the recycler view
            // inside that view.
            InitRecyclerView(fragmentView);

            return fragmentView;
        }

        private void InitRecyclerView(View fragmentView)
        {
            var recyclerView = fragmentView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.Recycler_View);
            // Items use the single-select cell layout.
            recyclerView.ItemTemplateId = Resource.Layout.cell_configuration_single_select_enum;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Relabels Done from the shared string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            // The base handler runs for every item, including Done.
            return base.OnOptionsItemSelected(item);
        }
    }
}

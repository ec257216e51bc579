/*
 * Lets the user pick a single reactor for a report configuration from a bound list. The base class
 * inflates this screen's own layout and the close-and-save menu. This class then gives the
 * recycler view a reactor-specific cell template. Choosing Done runs the view model's DoneCommand.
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
    [Register("ConfigurationSingleSelectReactorFragment")]
    public class ConfigurationSingleSelectReactorFragment : BaseFragment<ConfigurationSingleSelectReactorViewModel>
    {
        protected override int LayoutResource => Resource.Layout.fragment_configuration_single_select_reactor;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);

            // The recycler view only exists once the base has inflated the layout, so this runs
            // after base.OnCreateView.
            InitRecyclerView(fragmentView);

            return fragmentView;
        }

        private void InitRecyclerView(View fragmentView)
        {
            var recyclerView = fragmentView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.Recycler_View);
            // Each reactor row is drawn with this cell layout.
            recyclerView.ItemTemplateId = Resource.Layout.cell_configuration_single_select_reactor;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Relabels the Done item from the string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            // After Done, the item is still passed to the base handler.
            return base.OnOptionsItemSelected(item);
        }
    }
}

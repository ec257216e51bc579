/*
 * Picks a company, with a Done item that is hidden while there are no companies to choose from.
 * Bind adds a binding from the view model's IsCompaniesSourceEmpty to this fragment. Each change
 * of that flag invalidates the options menu, and the re-run of OnPrepareOptionsMenu then removes
 * Done while the source is empty. Done runs the view model's DoneCommand.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Reactor.Common.Converters;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views.Fragments
{
    [MvxAnimationFragmentPresentation(
         typeof(RootViewModel),
         Resource.Id.RootFrameLayout)]
    public class SelectCompanyFragment : BaseFragment<SelectCompanyViewModel>
    {
        /// <summary>
        /// Mirrors the view model's flag and is read when the menu is prepared.
        /// </summary>
        private bool _isCompaniesSourceEmpty;

        protected override int LayoutResource => Resource.Layout.fragment_select_company;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            var action = menu.FindItem(Resource.Id.action_done);
            action.SetTitle(StringRes.Done);

            // Removing the item here hides Done for this preparation only; the next invalidation
            // rebuilds it from the menu resource.
            if (IsCompaniesSourceEmpty)
                menu.RemoveItem(action.ItemId);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void Bind()
        {
            // Calls the base first, so the PageTitle binding is kept alongside the new one.
            base.Bind();
            this.CreateBinding()
               .To<SelectCompanyViewModel>(data => data.IsCompaniesSourceEmpty)
               .For(v => v.IsCompaniesSourceEmpty)
               .Apply();
        }

        public bool IsCompaniesSourceEmpty
        {
            get => _isCompaniesSourceEmpty;
            set
            {
                _isCompaniesSourceEmpty = value;

                // Makes Android prepare the menu again, so Done appears or disappears as soon as
                // the flag changes.
                Activity.InvalidateOptionsMenu();
            }
        }
    }
}

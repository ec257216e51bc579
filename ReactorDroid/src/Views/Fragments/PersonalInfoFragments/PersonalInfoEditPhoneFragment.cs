/*
 * Shows the phone-edit screen under the root activity's toolbar and sends both ways of confirming
 * an edit to the view model's SaveCommand. The toolbar's done item and the phone field's editor
 * action each run it. The close item and any other item fall through to base menu handling. The
 * editor listener is attached only after the base class has inflated the layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.PersonalInfo;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views.Fragments.PersonalInfoFragments
{
    /// <summary>
    /// Placed in RootFrameLayout under RootViewModel, so it swaps content in the root activity
    /// rather than opening a new activity.
    /// </summary>
    [MvxAnimationFragmentPresentation(
        typeof(RootViewModel),
        Resource.Id.RootFrameLayout)]
    [Register("PersonalInfoEditPhoneFragment")]
    public class PersonalInfoEditPhoneFragment : BaseFragment<PersonalInfoEditPhoneViewModel>,
        TextView.IOnEditorActionListener
    {
        protected override int LayoutResource => Resource.Layout.fragment_personal_info_edit_phone;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);
            // The layout must contain PhoneEditText; this fragment listens to it so OnEditorAction
            // below receives its actions.
            var valueEditText = fragmentView.FindViewById<EditText>(Resource.Id.PhoneEditText);
            valueEditText.SetOnEditorActionListener(this);

            return fragmentView;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Runs each time the menu is prepared, giving the done item its title from the shared
            // string resource.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.SaveCommand.Execute();
            }

            // Base handling still runs after a save, and its result decides whether the item
            // counts as handled.
            return base.OnOptionsItemSelected(item);
        }

        #region Interface implementations

        /// <summary>
        /// Returning false keeps the default editor behaviour after saving.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {            
            // Saves on either a hardware Enter or the Done action; the key event can be null for
            // soft keyboards, and counts only on its key-down.
            if (((e != null && e.KeyCode == Keycode.Enter) || actionId == Android.Views.InputMethods.ImeAction.Done) && (e == null || e.Action == KeyEventActions.Down))
            {
                // Same command as the toolbar's done item, so both paths save the same way.
                ViewModel.SaveCommand.Execute();
            }

            return false;
        }

        #endregion
    }
}

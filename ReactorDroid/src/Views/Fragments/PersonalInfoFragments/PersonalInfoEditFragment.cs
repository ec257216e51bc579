/*
 * Edits a single personal-info value and saves it either from the menu's Done item or from the
 * keyboard. The fragment registers itself as the editor action listener of the value field. Both
 * paths run the view model's SaveCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views.Fragments.PersonalInfoFragments
{
    [MvxAnimationFragmentPresentation(
        typeof(RootViewModel),
        Resource.Id.RootFrameLayout)]
    [Register("PersonalInfoEditFragment")]
    public class PersonalInfoEditFragment : BaseFragment<PersonalInfoEditViewModel>,
        TextView.IOnEditorActionListener
    {
        protected override int LayoutResource => Resource.Layout.fragment_personal_info_edit;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);
            var valueEditText = fragmentView.FindViewById<EditText>(Resource.Id.ValueEditText);
            // Registers this fragment to receive keyboard actions from the value field.
            valueEditText.SetOnEditorActionListener(this);

            return fragmentView;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Relabels Done from the string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                // The menu's Done saves through the same command as the keyboard path below.
                ViewModel.SaveCommand.Execute();
            }

            return base.OnOptionsItemSelected(item);
        }

        #region Interface implementations

        public bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
        {            
            // Some keyboards send an Enter key event instead of the Done action, so both save; the
            // event may be null, and a key event counts only on its key-down.
            if (((e != null && e.KeyCode == Keycode.Enter) || actionId == Android.Views.InputMethods.ImeAction.Done) && (e == null || e.Action == KeyEventActions.Down))
            {
                ViewModel.SaveCommand.Execute();
            }

            // Returns false even after saving, so the event is not marked as consumed and the
            // editor's default handling still runs.
            return false;
        }

        #endregion
    }
}

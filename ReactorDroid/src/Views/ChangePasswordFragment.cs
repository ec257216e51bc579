/*
 * Lets the user change a password and offers two ways to submit: the Done item in the options
 * menu, and the Enter or Done key on the confirm field. Both ways run the view model's
 * ConfirmCommand. OnCreateView attaches the editor listener only to the confirm field, so this
 * listener never fires for the other fields. The menu item's title is set in code each time the
 * menu is prepared.
 */
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.Base;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views
{
    [MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("ChangePasswordFragment")]
    public class ChangePasswordFragment : BaseFragment<ChangePasswordViewModel>, TextView.IOnEditorActionListener
    {
        protected override int LayoutResource => Resource.Layout.change_password_fragment;

        protected override int? MenuResource => Resource.Menu.done_menu;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            view.FindViewById<EditText>(Resource.Id.confirm_password_edit_text).SetOnEditorActionListener(this);
            return view;
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            // Enter or Done on the confirm field runs the same ConfirmCommand as the menu action;
            // a key event counts only on its key-down, so one press runs it once.
            if ((e != null && e.KeyCode == Keycode.Enter || actionId == ImeAction.Done) && (e == null || e.Action == KeyEventActions.Down))
            {
                ViewModel.ConfirmCommand.Execute();
            }

            // Returning false leaves the action unconsumed, so the editor's default handling of
            // the action still runs after the command.
            return false;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            // The title comes from StringRes at prepare time and replaces whatever the menu
            // resource declares.
            menu.FindItem(Resource.Id.done_action_item).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.done_action_item)
            {
                ViewModel.ConfirmCommand.Execute();
            }
            // The base call still runs after a Done click, so the selection is passed on and not
            // reported as handled here.
            return base.OnOptionsItemSelected(item);
        }
    }
}

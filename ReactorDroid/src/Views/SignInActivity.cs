/*
 * Runs the sign-in screen in an activity locked to portrait. OnCreate connects the password
 * field's editor action to SignInCommand and removes white space from the username after each
 * edit. Tapping the app title runs ShowUrlChangerCommand. The title handler is attached in OnStart
 * and detached in OnStop, so exactly one handler is attached while the activity is visible.
 */
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.Application;
using Reactor.Common.ViewModels;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;
using Android.App;
using Android.Content.PM;

namespace Reactor.Droid.Views
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SignInActivity : BaseActivity<SignInViewModel>, TextView.IOnEditorActionListener
    {
        private TextView _title;

        protected override int LayoutResource => Resource.Layout.activity_sign_in;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            FindViewById<EditText>(Resource.Id.password_edit_text).SetOnEditorActionListener(this);
            _title = FindViewById<TextView>(Resource.Id.app_title);

            // The type check on sender guards the cast; the handler then passes the field and its
            // current text to EditTextHelper after every change.
            FindViewById<EditText>(Resource.Id.username_edit_text).AfterTextChanged += (sender, args) =>
            {
                if (!(sender is EditText editText)) return;
                string text = args.Editable.ToString();
                EditTextHelper.RemoveWhiteSpace(editText, text);
            };
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            // Enter with a key event, or the Done IME action, both submit; && binds tighter than
            // ||, so Done alone is enough. A key event counts only on its key-down.
            if ((e != null && e.KeyCode == Keycode.Enter || actionId == ImeAction.Done) && (e == null || e.Action == KeyEventActions.Down))
            {
                ViewModel.SignInCommand.Execute();
            }

            // Returning false leaves the action unconsumed, so the editor's default handling still
            // runs after the command.
            return false;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Pairs with the removal in OnStop, so a stop and restart never attach the handler
            // twice.
            _title.Click += TitleOnClick;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _title.Click -= TitleOnClick;
        }

        private void TitleOnClick(object sender, System.EventArgs eventArgs)
        {
            ViewModel.ShowUrlChangerCommand.Execute();
        }
    }
}

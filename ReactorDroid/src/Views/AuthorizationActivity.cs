/*
 * Runs the sign-in screen for AuthorizationViewModel. Pressing the keyboard's Done action on the
 * password field runs the view model's connect command, while a click on the connect button only
 * hides the keyboard here. The editor and click listeners are attached in OnStart and removed in
 * OnStop, so they are live only while the activity is started. Back navigation, including the
 * toolbar's home arrow, cancels a login in progress instead of closing the screen.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Droid.Helpers;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Reactor.Droid.Views
{
	[MvxActivityPresentation]
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class AuthorizationActivity : BaseActivity<AuthorizationViewModel>, TextView.IOnEditorActionListener
	{
		private EditText _passwordEditText;
		private Button _connectButton;
		private Toolbar _toolbar;

		protected override int LayoutResource => Resource.Layout.fragment_authorization;

		public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
		{
			// Done is ignored while loading, so repeated presses don't start a second connect.
			// Returning false hands every other action back to the field's default handling.
			if (actionId == ImeAction.Done
			    && !ViewModel.IsLoading)
			{
				ActivityHelper.HideSoftKeyboard(this);
				ViewModel.ConnectCommand.Execute();

				return true;
			}

			return false;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_connectButton = FindViewById<Button>(Resource.Id.connectButton);
			_passwordEditText = FindViewById<EditText>(Resource.Id.passwordEditText);
			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
		}

		protected override void OnStart()
		{
			base.OnStart();

			_passwordEditText.SetOnEditorActionListener(this);
			_connectButton.Click += ConnectButtonOnClick;
		}

		protected override void OnStop()
		{
			base.OnStop();

			_passwordEditText.SetOnEditorActionListener(null);
			// Removing the handler here pairs with the += in OnStart. Without it, each restart of
			// the activity would add another subscription, and one click would run the handler
			// several times.
			_connectButton.Click -= ConnectButtonOnClick;
		}

		public override void OnBackPressed()
		{
			if (ViewModel.IsLoading)
			{
				try
				{
					// Any exception from cancelling is swallowed, so the toast still shows and the
					// screen stays open.
					ViewModel.LoginCancellationTokenSource?.Cancel();
				}
				catch (Exception)
				{
				}

				Toast.MakeText(this, "Canceled", ToastLength.Short).Show();

				return;
			}

			Finish();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The toolbar home arrow goes through OnBackPressed, so it follows the same
			// cancel-or-finish rule.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				OnBackPressed();

				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private void ConnectButtonOnClick(object sender, EventArgs eventArgs)
		{
			ActivityHelper.HideSoftKeyboard(this);
		}
	}
}

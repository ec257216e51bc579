/*
 * Static helpers around the current Android activity. They hide and show the soft keyboard through
 * the InputMethodManager system service, and they read the top activity from the MvvmCross
 * container.
 */
using Android.OS;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace Reactor.Droid.Helpers
{
    public static class ActivityHelper
    {
        public static void HideSoftKeyboard(Android.App.Activity activity)
        {
            // With no focused view there is no window token to hide the keyboard from, so the
            // method returns without doing anything.
            if (activity.CurrentFocus == null)
            {
                return;
            }

            var inputMethodManager = activity.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);

            // Focus is cleared after hiding, so no view keeps focus once the keyboard is gone.
            activity.CurrentFocus.ClearFocus();
        }

        public static void ShowSoftKeyboard(Android.App.Activity activity, Android.Views.View view)
        {
            view.RequestFocus();

            var inputMethodManager = activity.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // Focus is requested first so that typed input goes to the given view. The keyboard is
            // then toggled with the Forced flag.
            inputMethodManager?.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
        }

        public static Android.App.Activity TopActivity
        {
            get
            {
                // The top activity is resolved on every read, so the result reflects whichever
                // activity is on top at that moment.
                return Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            }
        }
    }
}

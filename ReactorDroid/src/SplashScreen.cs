/*
 * Launcher activity that shows the splash layout while the app starts and also receives https
 * links for four hosts under four path prefixes. OnCreate first closes a redundant launcher copy,
 * then tints the progress spinner and starts link handling in the background. Link handling stores
 * the URL in DeepLinkingService. It navigates at once only when the app has already started and
 * the user has neither signed in nor skipped sign-in, and it records the outcome in
 * ReactorAppStart.DeepLinkUsed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Reactor.Common;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using System;
using System.Threading.Tasks;

namespace Reactor.Droid
{
    // NoHistory keeps the splash out of the back stack, and SingleTop stops a second copy when one
    // is already on top.
    [Activity(Label = "Reactor Connect"
        , MainLauncher = true
        , NoHistory = true
        , ScreenOrientation = ScreenOrientation.Portrait
        , LaunchMode = LaunchMode.SingleTop
        , Theme = "@style/AppTheme")]

    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[]
                  {
                      Intent.CategoryDefault,
                      Intent.CategoryBrowsable
                  },
                  DataScheme = "https",
                  DataHost = "web.dev.connect.example",
                  DataPathPrefixes = new[]
                  {
                      "/account/set-password",
                      "/account/login",
                      "/menu",
                      "/reactor/location"
                  })]

    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[]
                  {
                      Intent.CategoryDefault,
                      Intent.CategoryBrowsable
                  },
                  DataScheme = "https",
                  DataHost = "web.qa.connect.example",
                  DataPathPrefixes = new[]
                  {
                      "/account/set-password",
                      "/account/login",
                      "/menu",
                      "/reactor/location"
                  })]

    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[]
                  {
                      Intent.CategoryDefault,
                      Intent.CategoryBrowsable
                  },
                  DataScheme = "https",
                  DataHost = "web.stage.connect.example",
                  DataPathPrefixes = new[]
                  {
                      "/account/set-password",
                      "/account/login",
                      "/menu",
                      "/reactor/location"
                  })]

    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[]
                  {
                      Intent.CategoryDefault,
                      Intent.CategoryBrowsable
                  },
                  DataScheme = "https",
                  DataHost = "www.connect.example",
                  DataPathPrefixes = new[]
                  {
                      "/account/set-password",
                      "/account/login",
                      "/menu",
                      "/reactor/location"
                  })]
    public class SplashScreen : MvxSplashScreenActivity
    {
        // The base class inflates the splash layout passed here.
        public SplashScreen()
            : base(Resource.Layout.view_splash_screen)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Tapping the launcher icon while the app's task already holds other activities
            // delivers MAIN with the launcher category to a non-root copy. Finishing it brings
            // back the running task instead of a second start, and the return skips the spinner
            // and link work.
            if (!IsTaskRoot
                && Intent != null
                && Intent.HasCategory(Intent.CategoryLauncher)
                && Intent.Action != null
                && Intent.Action.Equals(Intent.ActionMain))
            {
                Finish();
                return;
            }

            // The spinner colour comes from the button text colour resource, and SrcAtop paints it
            // over the drawable's opaque pixels.
            var spinnerColor = new Color(ResourcesCompat.GetColor(Resources, Resource.Color.button_text_color, null));
            FindViewById<ProgressBar>(Resource.Id.progressBar)
                .IndeterminateDrawable
                .SetColorFilter(spinnerColor, PorterDuff.Mode.SrcAtop);
            // Started without await, so OnCreate returns at once and the link is handled
            // asynchronously; a failure is logged.
            HandleDeepLink().ContinueWith(t => Mvx.IoCProvider.Resolve<IMvxLog>().Error("SplashScreen.HandleDeepLink " + t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
        }

        async Task HandleDeepLink()
        {
            // Only a VIEW intent carrying data counts as a link; a plain launch leaves the stored
            // URL unchanged.
            var action = Intent.Action;
            var data = Intent.DataString;
            if (Intent.ActionView == action && data != null)
            {
                IMvxAppStart appStart;
                // TryResolve leaves appStart null when nothing is registered. Finish only
                // schedules closing, so the method still stores the URL below.
                if (Mvx.IoCProvider.TryResolve(out appStart)
                    && appStart.IsStarted)
                {
                    Finish();
                }

                DeepLinkingService.Url = data;

                // Example: the app has already started, the user is signed out and sign-in was not
                // skipped, so navigation runs now. If the app is still starting or the user is
                // signed in, DeepLinkUsed is set to false.
                if (appStart != null
                    && appStart.IsStarted
                    && !UserSettingsService.Instance.IsSignIned
                    && !AppSettings.Instance.SkippedSignIn)
                {
                    ReactorAppStart.DeepLinkUsed = await DeepLinkingService.Instance.TryNavigateToTarget();
                }
                else
                {
                    ReactorAppStart.DeepLinkUsed = false;
                }
            }
        }
    }
}

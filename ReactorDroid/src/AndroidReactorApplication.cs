/*
 * Tracks whether any of the app's activities is visible by counting activity starts and stops, and
 * reports the transitions to the rest of the app. OnCreate registers the instance for activity
 * lifecycle callbacks and initializes Xamarin.Essentials. When the count rises from zero, an
 * EnterForegroundMessage is published and the background flag is cleared. When it falls back to
 * zero, an EnterBackgroundMessage is published and the flag and time are stored in AppSettings.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.OS;
using Android.Runtime;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Xamarin.Essentials;

namespace Reactor.Droid
{
    [Application]
    public class AndroidReactorApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Number of activities started but not yet stopped; zero means none is visible.
        /// </summary>
        private int _numStarted = 0;

        public AndroidReactorApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public AndroidReactorApplication()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Without this registration the start and stop handlers below never run and the
            // counter stays at zero.
            RegisterActivityLifecycleCallbacks(this);
            Platform.Init(this);
        }

        public void OnActivityStarted(Activity activity)
        {
            // Only the first start triggers; switching activities normally starts the new one
            // before stopping the old, so the count goes 1→2→1 and sends nothing.
            if (_numStarted == 0)
            {
                try
                {
                    // CanResolve guards skip work when services are not yet registered in the IoC
                    // container.
                    if (Mvx.IoCProvider.CanResolve<IMvxMessenger>())
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new EnterForegroundMessage(this));

                    if (Mvx.IoCProvider.CanResolve<IDbService>())
                        AppSettings.Instance.IsInBackground = false;
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IMvxLog>().Error("AndroidReactorApplication.OnActivityStarted " + ex.Message);
                }
            }

            // Incremented after the check so the check sees the count from before this activity.
            _numStarted++;
        }

        public void OnActivityStopped(Activity activity)
        {
            // Decremented first so that stopping the last visible activity brings the count to
            // zero.
            _numStarted--;
            if (_numStarted == 0)
            {
                try
                {
                    if (Mvx.IoCProvider.CanResolve<IMvxMessenger>())
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new EnterBackgroundMessage(this));

                    if (Mvx.IoCProvider.CanResolve<IDbService>())
                    {
                        AppSettings.Instance.IsInBackground = true;
                        // Recorded in local time.
                        AppSettings.Instance.LastBackgroundTime = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IMvxLog>().Error("AndroidReactorApplication.OnActivityStopped " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The remaining lifecycle callbacks are required by the interface and do nothing.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }
    }
}

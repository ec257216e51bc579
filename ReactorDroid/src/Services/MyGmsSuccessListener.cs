/*
 * Google Play success callback that reads the task result's string as a registration id and, only
 * when it is non-empty, passes it to IAwsManager for device registration.
 */
using Android.Gms.Tasks;
using Reactor.Common.Interfaces;
using Mvx = MvvmCross.Mvx;

namespace Reactor.Droid.Services
{
    internal class MyGmsSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        public void OnSuccess(Java.Lang.Object result)
        {
            var registrationId = result.ToString();
            if (!string.IsNullOrEmpty(registrationId))
            {
                Mvx.IoCProvider
               .Resolve<IAwsManager>()
               .RegisterOrUpdateDeviceAttributes(registrationId);
            }
            
        }
    }
}

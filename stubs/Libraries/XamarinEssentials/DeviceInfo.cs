// Stand-in for Xamarin.Essentials (throws on plain .NET): the device, an Android phone.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The app runs as on an Android phone.
    /// </summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }
}

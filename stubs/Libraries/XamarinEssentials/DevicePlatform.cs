// Stand-in for Xamarin.Essentials (throws on plain .NET): the platform names.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A platform name; equal by name.
    /// </summary>
    public struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Only Android and iOS exist in this stub; Xamarin.Essentials also defines UWP, Unknown
        /// and others.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        public override bool Equals(object obj) => obj is DevicePlatform other && _name == other._name;

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;
    }
}

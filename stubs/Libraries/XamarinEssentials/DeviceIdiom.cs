// Stand-in for Xamarin.Essentials (throws on plain .NET): the device kinds.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A device kind (phone, tablet); equal by name.
    /// </summary>
    public struct DeviceIdiom
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            _name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);

        public override bool Equals(object obj) => obj is DeviceIdiom other && _name == other._name;

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;
    }
}

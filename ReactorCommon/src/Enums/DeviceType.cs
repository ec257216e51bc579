/*
 * Form factor of the device: phone or tablet, with Phone as the default value 0.
 */
namespace Reactor.Common.Enums
{
    public enum DeviceType
    {
        Phone,
        Tablet
    }
}

/*
 * Pairs a reactor's IMEI with its device key. Both are set by the constructor and can still be
 * changed later.
 */
namespace Reactor.Common.Models.Reactor
{
    public class ReactorCredModel
    {
        public ReactorCredModel(string imei, string deviceKey)
        {
            IMEI = imei;
            DeviceKey = deviceKey;
        }

        public string IMEI { get; set; }
        public string DeviceKey { get; set; }
    }
}

/*
 * Holds an IMEI-to-system-type map of the user's reactors in memory, loaded lazily from the device
 * database. Whenever the map or the push token changes, it sends the whole attribute set to the
 * Pinpoint service. SetReactors, AddReactor and RemoveReactor edit the map under one lock and then
 * call the parameterless RegisterOrUpdateDeviceAttributes, which copies the map out under the same
 * lock and sends outside it. The registration id and endpoint id are saved in AppSettings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;

namespace Reactor.Common.Services
{
    /// <summary>
    /// Keeps this device's Pinpoint endpoint up to date: push token, language, country and the
    /// IMEIs and system types of the user's reactors. Nothing is sent before a push token exists.
    /// </summary>
    public class AwsManager : IAwsManager
    {
        private readonly IPinpointNotificationService _pinpointService;
        private readonly IDeviceDataManager _deviceDataManager;
        /// <summary>
        /// Guards _reactors; every read and write of it happens inside a lock on this object.
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// IMEI to system type; filled from the local database on first use.
        /// </summary>
        private Dictionary<string, string> _reactors;

        public AwsManager(IPinpointNotificationService pinpointService, IDeviceDataManager deviceDataManager)
        {
            _pinpointService = pinpointService;
            _deviceDataManager = deviceDataManager;
        }

        public async Task RegisterOrUpdateDeviceAttributes(string registrationId)
        {
            AppSettings.Instance.RegistrationId = registrationId;
            AppSettings.Instance.Save();
            await RegisterOrUpdateDeviceAttributes();
        }

        public async Task RegisterOrUpdateDeviceAttributes()
        {
            var settings = AppSettings.Instance;
            // With no push token nothing is sent; reactor changes made before then stay in memory
            // and go out with the first call that has a token.
            if (string.IsNullOrEmpty(settings.RegistrationId))
            {
                return;
            }

            if (string.IsNullOrEmpty(settings.EndpointId))
            {
                // Created once and saved, so later calls send the same endpoint id.
                settings.EndpointId = Guid.NewGuid().ToString();
                settings.Save();
            }

            List<string> imeis;
            List<string> systemTypes;
            lock (_syncObj)
            {
                var reactors = GetReactors();
                imeis = reactors.Keys.ToList();
                // Empty or missing system types are dropped and duplicates merged: {A: "X", B:
                // "X", C: null} gives IMEIs [A, B, C] and system types [X].
                systemTypes = reactors.Values.Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
            }

            var channelType = settings.Platform == Constants.PLATFORM_IOS ? AwsConstants.IosChannelType : AwsConstants.AndroidChannelType;
            var attributes = new PinpointNotificationAttributesModel
            {
                EndpointId = settings.EndpointId,
                RegistrationId = settings.RegistrationId,
                ChannelType = channelType.Value,
                OptOut = settings.AllowReceivePushNotifications ? "NONE" : "ALL",
                Language = settings.CurrentCulture ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                CountryCode = settings.CountryCode,
                Platform = settings.Platform,
                Version = settings.Version,
                Timezone = TimeZoneInfo.Local.Id,
                Imei = imeis,
                SystemTypes = systemTypes
            };

            await _pinpointService.RegisterDevice(attributes, CancellationToken.None);
        }

        /// <summary>
        /// Replaces the reactor list; the endpoint is updated only when the list changed.
        /// </summary>
        public async Task SetReactors(Dictionary<string, string> reactors)
        {
            lock (_syncObj)
            {
                var current = GetReactors();
                // Keys are unique, so equal counts plus every incoming pair found with the same
                // type mean the maps are equal, and no call is made.
                if (current.Count == reactors.Count && reactors.All(r => current.TryGetValue(r.Key, out var type) && type == r.Value))
                {
                    return;
                }

                // Copied so that later changes to the caller's dictionary do not reach the held
                // map.
                _reactors = new Dictionary<string, string>(reactors);
            }

            await RegisterOrUpdateDeviceAttributes();
        }

        public async Task AddReactor(string imei, string systemType)
        {
            lock (_syncObj)
            {
                // Adds or overwrites; unlike SetReactors, it re-registers even when the entry was
                // already the same.
                GetReactors()[imei] = systemType;
            }

            await RegisterOrUpdateDeviceAttributes();
        }

        public async Task RemoveReactor(string imei)
        {
            lock (_syncObj)
            {
                if (!GetReactors().Remove(imei))
                {
                    return;
                }
            }

            await RegisterOrUpdateDeviceAttributes();
        }

        /// <summary>
        /// Call under the lock.
        /// </summary>
        private Dictionary<string, string> GetReactors()
        {
            // Loaded once. ToDictionary throws on a duplicate or null IMEI in the database, and a
            // reactor without device data maps to a null type.
            return _reactors ?? (_reactors = _deviceDataManager.ReadAllReactorsFromDatabase()
                                                               .ToDictionary(r => r.IMEI, r => r.DeviceDataModel?.SystemType));
        }
    }
}

/*
 * A known reactor: its IMEI and device key, its connection and login times, and its device data.
 * Three properties are computed on each read instead of stored: whether this is the current
 * reactor, whether the user controls it, and its device token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using System.Runtime.CompilerServices;

namespace Reactor.Common.Models.Reactor
{
    public class ReactorModel : INotifyPropertyChanged
    {
        public ReactorModel()
        {
            DeviceDataModel = new DeviceDataModel();
        }

        public DateTime LastConnectedTime { get; set; }

        public DateTime LoginTime { get; set; }
        
        
        
        public DeviceDataModel DeviceDataModel{ get; set; }
        
        public string IMEI { get; set; }
        public string DeviceKey { get; set; }
        /// <summary>
        /// Compared against the AppSettings singleton on every read, so the result follows changes
        /// to the current reactor IMEI.
        /// </summary>
        public bool IsCurrentReactor { get { return IMEI == AppSettings.Instance.CurrentReactorIMEI; } }

        public bool? IsAddedAutomatically { get; set; }

        /// <summary>
        /// A null value counts as user controlled. True gives false, and false gives true.
        /// </summary>
        public bool HasUserControl
        {
            get
            {
                if (IsAddedAutomatically.HasValue)
                {
                    return !IsAddedAutomatically.GetValueOrDefault();
                }

                return true;
            }
        }

        /// <summary>
        /// Built anew from IMEI and DeviceKey on each read.
        /// </summary>
        public string DeviceToken
        {
            get
            {
                return AuthorizationHelper.GetDeviceToken(IMEI, DeviceKey);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the caller's member name when this is called
        /// from a property without an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds app-wide settings and device state as one shared instance, which is loaded from IDbService
 * on first access to Instance and written back through Save. Platform, IsTablet and Version are
 * read live from Xamarin.Essentials on each access. Properties marked with Realm's Ignored
 * attribute are left out of Realm persistence.
 */
using System;
using MvvmCross;
using Realms;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Xamarin.Essentials;

namespace Reactor.Common.Infrastructure
{
    public class AppSettings
    {
        #region Fields

        static AppSettings _instance;

        string _currentReactorIMEI;

        static readonly object _syncRoot = new object();

        #endregion

        #region Props

        public string Platform
        {
            get
            {
                return DeviceInfo.Platform.ToString();
            }
        }

        /// <summary>
        /// Gets a value indicating that current device is phone or tablet.
        /// </summary>
        /// <value><c>true</c> if this instance is tablet; otherwise, <c>false</c>.</value>
        public bool IsTablet
        {
            get
            {
                return DeviceInfo.Idiom == DeviceIdiom.Tablet;
            }
        }

        public string Version
        {
            get
            {
                return AppInfo.VersionString;
            }
        }
        public string ClientID { get; set; }
        public string CurrentReactorIMEI { get => _currentReactorIMEI; set => _currentReactorIMEI = value; }

        #region Constructors

        /// <summary>
        /// The lock makes concurrent first accesses resolve IDbService only once; after that, the
        /// cached object is returned without reading the database again.
        /// </summary>
        public static AppSettings Instance
        {
            get
            {
                lock(_syncRoot)
                {
                    if(_instance == null)
                    {
                        _instance = Mvx.IoCProvider.Resolve<IDbService>().Settings;
                    }
                }

                return _instance;
            }
        }

        public bool AllowReceivePushNotifications { get; set; } = true;

        public bool IsInBackground { get; set; }

        public DateTime LastBackgroundTime { get; set; }

        public DateTime? LastNotificationCheckIsOn { get; set; }

        #region Settings

        public bool TutorialShown { get; set; }

        public bool ContactInfoShown { get; set; }

        public bool TermsOfUseShown { get; set; }

        public bool SkippedSignIn { get; set; }

        public bool RegionAndLanguageTracked { get; set; }

        public bool ReportAttentionShowed { get; set; }

        /// <summary>
        /// Not persisted, so a freshly loaded object starts at its initializer value of true.
        /// </summary>
        [Ignored]
        public bool YieldCalculatorAllowed { get; set; } = true;

        public string CurrentCulture { get; set; } = null;

        public NotificationType NotificationType { get; set; }

        public SortType CurrentSortType { get; set; }

        #endregion

        #region AWS

        public string NewReactorImei { get; set; }

        public string EndpointId { get; set; }

        public string RegistrationId { get; set; }

        #endregion

        #region Auth

        public string AppAccessToken { get; set; }

        [Ignored]
        public string CountryCode { get; set; }

        /// <summary>
        /// Used for preventing multiple updates at the same time
        /// </summary>
        [Ignored]
        public bool ShouldUpdateRefreshTokenAndUserSettings { get; set; }

        /// <summary>
        /// Saves the shared object held in _instance rather than this, so settings must have been
        /// obtained through Instance first.
        /// </summary>
        public void Save()
        {
            Mvx.IoCProvider.Resolve<IDbService>().AddOrUpdateSettings(_instance);
        }

        #endregion

        #endregion

        #endregion
    }
}

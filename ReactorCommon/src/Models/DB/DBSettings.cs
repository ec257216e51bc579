/*
 * Holds the app's persisted settings as one Realm object: the primary key, device and client
 * identifiers, a culture string, flags for screens already shown, sort and notification choices,
 * push registration values, an access token and a link to a user record. Each property has a
 * private backing field. While the object is unmanaged, the property reads or writes that field
 * and raises a change notification. Once the object belongs to a Realm, the same property goes to
 * the stored value instead. The nested helper lets Realm create blank instances, copy the backing
 * fields into storage when an unmanaged instance is added, and read the primary key.
 */
namespace Reactor.Common.Models.DB
{
    using System;
    using Realms;

    /// <summary>
    /// Preserve on all members keeps the properties and constructors from being trimmed away by the
    /// platform linker. The Woven attribute names the nested helper that Realm uses for this type.
    /// </summary>
    [Preserve(AllMembers = true)]
    [Woven(typeof(DBSettings.RealmHelper))]
    public class DBSettings : RealmObject
    {
        /// <summary>
        /// These backing fields matter only while the object is unmanaged. After it is added to a
        /// Realm the getters no longer read them, though CopyToRealm reads them once to move their
        /// values into storage.
        /// </summary>
        private string currentReactorIMEI;
        private DbUser user;
        private bool isTutorialShown;
        private string clientId;
        private bool contactInfoShown;
        private string currentCulture;
        private bool termsOfUseShown;
        private bool skippedSignIn;
        private DateTimeOffset? lastNotificationCheckIsOn;
        private bool regionAndLanguageTracked;
        private int sortType;
        private int notificationType;
        private string endPointId;
        private string registrationId;
        /// <summary>
        /// Every new instance starts with key 1 and the setter is private, so every instance built
        /// by this constructor carries the same key. Because a primary key is unique, storage can
        /// hold only one DBSettings row with key 1.
        /// </summary>
        private int id = 1;
        /// <summary>
        /// Push notifications start enabled for a new unmanaged instance. The other flags start
        /// false, the numbers 0, and the strings and the user null.
        /// </summary>
        private bool allowReceivePushNotifications = true;
        private string appAccessToken;
        private bool reportAttentionShowed;

        [PrimaryKey]
        [Preserve]
        [WovenProperty]
        public int ID 
        {
            // Returns the stored key once the object is managed; otherwise it returns the field,
            // which stays 1 unless the private setter changes it.
            get { return IsManaged ? (int)this.GetValue("ID") : this.id; }
            private set 
            {
                if (!this.IsManaged)
                {
                    this.id = value;
                    this.RaisePropertyChanged("ID");
                } 
                else
                {
                    // A managed key is written through SetValueUnique instead of SetValue, the
                    // primary-key form of the write.
                    this.SetValueUnique("ID", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string CurrentReactorIMEI
        { 
            // This is the same pattern every property here follows. IsManaged chooses between the
            // Realm value and the field, so a getter called before the object is added sees the
            // field and one called after sees what is stored.
            get { return IsManaged ? (string)this.GetValue("CurrentReactorIMEI") : this.currentReactorIMEI; }
            set 
            { 
                // An unmanaged setter raises PropertyChanged itself, so bindings see the change
                // before the object is stored. A managed setter only writes to the Realm and does
                // not call RaisePropertyChanged here.
                if (!this.IsManaged)
                {
                    this.currentReactorIMEI = value;
                    this.RaisePropertyChanged("CurrentReactorIMEI");
                } 
                else
                {
                    this.SetValue("CurrentReactorIMEI", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        [Obsolete]
        public DbUser User 
        {
            // The stored link is read as RealmObjectBase and cast down to DbUser.
            get { return IsManaged ? (DbUser)(RealmObjectBase)this.GetValue("User") : this.user; }
            set 
            { 
                if (!this.IsManaged)
                {
                    this.user = value;
                    this.RaisePropertyChanged("User");
                } 
                else
                {
                    // The value is passed as RealmObjectBase, so the Realm stores a link to
                    // another object rather than a plain value.
                    this.SetValue("User", (RealmObjectBase)value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool IsTutorialShown 
        {
            get { return IsManaged ? (bool)this.GetValue("IsTutorialShown") : this.isTutorialShown; }
            set 
            { 
                if (!this.IsManaged)
                {
                    this.isTutorialShown = value;
                    this.RaisePropertyChanged("IsTutorialShown");
                } 
                else
                {
                    this.SetValue("IsTutorialShown", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string ClientId
        { 
            get { return IsManaged ? (string)this.GetValue("ClientId") : this.clientId; }
            set 
            { 
                if (!this.IsManaged)
                {
                    this.clientId = value;
                    this.RaisePropertyChanged("ClientId");
                }
                else
                { 
                    this.SetValue("ClientId", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool ContactInfoShown
        { 
            get { return IsManaged ? (bool)this.GetValue("ContactInfoShown") : this.contactInfoShown; }
            set 
            { 
                if (!this.IsManaged)
                {
                    this.contactInfoShown = value;
                    this.RaisePropertyChanged("ContactInfoShown");
                } 
                else
                {
                    this.SetValue("ContactInfoShown", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string CurrentCulture 
        { 
            get { return IsManaged ? (string)this.GetValue("CurrentCulture") : this.currentCulture; }
            set 
            { 
                if (!this.IsManaged)
                {
                    this.currentCulture = value;
                    this.RaisePropertyChanged("CurrentCulture");
                } 
                else
                {
                    this.SetValue("CurrentCulture", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool TermsOfUseShown 
        {
            get { return IsManaged ? (bool)this.GetValue("TermsOfUseShown") : this.termsOfUseShown; }
            set 
            {
                if (!this.IsManaged)
                {
                    this.termsOfUseShown = value;
                    this.RaisePropertyChanged("TermsOfUseShown");
                } 
                else
                {
                    this.SetValue("TermsOfUseShown", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool SkippedSignIn 
        { 
            get { return IsManaged ? (bool)this.GetValue("SkippedSignIn") : this.skippedSignIn; }
            set 
            {
                if (!this.IsManaged)
                {
                    this.skippedSignIn = value;
                    this.RaisePropertyChanged("SkippedSignIn");
                } 
                else
                {
                    this.SetValue("SkippedSignIn", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? LastNotificationCheckIsOn
        { 
            // The nullable cast lets an unset timestamp come back as null rather than as a default
            // date.
            get { return IsManaged ? (DateTimeOffset?)this.GetValue("LastNotificationCheckIsOn") : this.lastNotificationCheckIsOn; } 
            set 
            {
                if (!this.IsManaged)
                {
                    this.lastNotificationCheckIsOn = value;
                    this.RaisePropertyChanged("LastNotificationCheckIsOn");
                } 
                else
                {
                    this.SetValue("LastNotificationCheckIsOn", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool RegionAndLanguageTracked
        { 
            get { return IsManaged ? (bool)this.GetValue("RegionAndLanguageTracked") : this.regionAndLanguageTracked; }
            set 
            {
                if (!this.IsManaged)
                {
                    this.regionAndLanguageTracked = value;
                    this.RaisePropertyChanged("RegionAndLanguageTracked");
                } 
                else
                {
                    this.SetValue("RegionAndLanguageTracked", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public int SortType
        { 
            // SortType and NotificationType are stored as plain ints, and nothing in this class
            // limits their range.
            get { return IsManaged ? (int)this.GetValue("SortType") : this.sortType; }
            set
            {
                if (!this.IsManaged)
                {
                    this.sortType = value;
                    this.RaisePropertyChanged("SortType");
                }
                else
                {
                    this.SetValue("SortType", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public int NotificationType
        { 
            get { return IsManaged ? (int)this.GetValue("NotificationType") : this.notificationType; }
            set
            {
                if (!this.IsManaged)
                {
                    this.notificationType = value;
                    this.RaisePropertyChanged("NotificationType");
                }
                else
                {
                    this.SetValue("NotificationType", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string EndPointId
        { 
            get { return IsManaged ? (string)this.GetValue("EndPointId") : this.endPointId; }
            set
            {
                if (!this.IsManaged)
                {
                    this.endPointId = value;
                    this.RaisePropertyChanged("EndPointId");
                }
                else
                {
                    this.SetValue("EndPointId", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string RegistrationId
        { 
            get { return IsManaged ? (string)this.GetValue("RegistrationId") : this.registrationId; }
            set
            {
                if (!this.IsManaged)
                {
                    this.registrationId = value;
                    this.RaisePropertyChanged("RegistrationId");
                }
                else
                {
                    this.SetValue("RegistrationId", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool AllowReceivePushNotifications
        {
            // An unmanaged instance reports true here until set otherwise, because of the field
            // initializer.
            get { return IsManaged ? (bool)this.GetValue("AllowReceivePushNotifications") : this.allowReceivePushNotifications; }
            set
            {
                if (!this.IsManaged)
                {
                    this.allowReceivePushNotifications = value;
                    this.RaisePropertyChanged("AllowReceivePushNotifications");
                }
                else
                {
                    this.SetValue("AllowReceivePushNotifications", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string AppAccessToken
        { 
            get { return IsManaged ? (string)this.GetValue("AppAccessToken") : this.appAccessToken; }
            set
            {
                if (!this.IsManaged)
                {
                    this.appAccessToken = value;
                    this.RaisePropertyChanged("AppAccessToken");
                }
                else
                {
                    this.SetValue("AppAccessToken", value);
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public bool ReportAttentionShowed 
        { 
            // This property follows the same managed and unmanaged split as the rest and reads
            // false until set.
            get { return IsManaged ? (bool)this.GetValue("ReportAttentionShowed") : this.reportAttentionShowed; }
            set
            {
                if (!this.IsManaged)
                {
                    this.reportAttentionShowed = value;
                    this.RaisePropertyChanged("ReportAttentionShowed");
                }
                else
                {
                    this.SetValue("ReportAttentionShowed", value);
                }
            }
        }

        [Preserve]
        public DBSettings()
        {
        }

        /// <summary>
        /// Lets Realm work with DBSettings through a fixed set of calls: make a blank instance,
        /// copy an added instance's fields into storage, and read its primary key.
        /// </summary>
        private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
        {
            [Preserve]
            public RealmHelper()
            {
            }

            /// <summary>
            /// Returns a blank unmanaged instance, so the field initializers apply: ID 1 and push
            /// notifications enabled.
            /// </summary>
            public RealmObjectBase CreateInstance() => new DBSettings();

            [Preserve]
            public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
            {
                var typedInstance = (DBSettings)instance;
                // With skipDefaults true, a field still at its type default (null, false or 0) is
                // skipped, and the stored column keeps whatever it already had. For example,
                // sortType 0 writes nothing while sortType 2 writes 2. With skipDefaults false
                // every checked field is written.
                if (!skipDefaults || typedInstance.currentReactorIMEI != null)
                {
                    typedInstance.CurrentReactorIMEI = typedInstance.currentReactorIMEI;
                }

                // The linked user is added first, with the same update flag, so it is stored
                // before the link to it is set.
                if (typedInstance.user != null)
                {
                    typedInstance.Realm.Add(typedInstance.user, update: update);
                }
                // The link is assigned even when null and regardless of skipDefaults, so a null
                // user field clears the stored link.
                typedInstance.User = typedInstance.user;

                if (!skipDefaults || typedInstance.isTutorialShown != false)
                {
                    typedInstance.IsTutorialShown = typedInstance.isTutorialShown;
                }

                if (!skipDefaults || typedInstance.clientId != null)
                {
                    typedInstance.ClientId = typedInstance.clientId;
                }

                if (!skipDefaults || typedInstance.contactInfoShown != false)
                {
                    typedInstance.ContactInfoShown = typedInstance.contactInfoShown;
                }

                if (!skipDefaults || typedInstance.currentCulture != null)
                {
                    typedInstance.CurrentCulture = typedInstance.currentCulture;
                }

                if (!skipDefaults || typedInstance.termsOfUseShown != false)
                {
                    typedInstance.TermsOfUseShown = typedInstance.termsOfUseShown;
                }

                if (!skipDefaults || typedInstance.skippedSignIn != false)
                {
                    typedInstance.SkippedSignIn = typedInstance.skippedSignIn;
                }

                // The timestamp is always written, null included, with no skipDefaults check.
                typedInstance.LastNotificationCheckIsOn = typedInstance.lastNotificationCheckIsOn;

                if (!skipDefaults || typedInstance.regionAndLanguageTracked != false)
                {
                    typedInstance.RegionAndLanguageTracked = typedInstance.regionAndLanguageTracked;
                }

                // An int field counts as default only at 0, so a deliberately stored 0 is also
                // skipped when skipDefaults is true.
                if (!skipDefaults || typedInstance.sortType != 0)
                {
                    typedInstance.SortType = typedInstance.sortType;
                }

                if (!skipDefaults || typedInstance.notificationType != 0)
                {
                    typedInstance.NotificationType = typedInstance.notificationType;
                }

                if (!skipDefaults || typedInstance.endPointId != null)
                {
                    typedInstance.EndPointId = typedInstance.endPointId;
                }

                if (!skipDefaults || typedInstance.registrationId != null)
                {
                    typedInstance.RegistrationId = typedInstance.registrationId;
                }

                if (!skipDefaults || typedInstance.allowReceivePushNotifications != false)
                {
                    typedInstance.AllowReceivePushNotifications = typedInstance.allowReceivePushNotifications;
                }

                // A null token is skipped under skipDefaults, but an empty string is not null and
                // is written.
                if (!skipDefaults || typedInstance.appAccessToken != null)
                {
                    typedInstance.AppAccessToken = typedInstance.appAccessToken;
                }

                if (!skipDefaults || typedInstance.reportAttentionShowed != false)
                {
                    typedInstance.ReportAttentionShowed = typedInstance.reportAttentionShowed;
                }
            }

            [Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                var typedInstance = (DBSettings)instance;
                value = typedInstance.ID;
                return true;
            }
        }
    }
}

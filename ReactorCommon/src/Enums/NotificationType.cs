/*
 * Notification settings, each labelled through a LocalizedString key that is the member name
 * prefixed with Notification.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum NotificationType
    {
        [LocalizedString("NotificationSound", true)]
        Sound,
        [LocalizedString("NotificationVibrate", true)]
        Vibrate,
        [LocalizedString("NotificationMute", true)]
        Mute,
        [LocalizedString("NotificationOff", true)]
        Off
    }
}

/*
 * Collects the fixed settings for Amazon Pinpoint push messaging. These are the payload keys for
 * the notification body, title, URL and open-app flag; the identity pool, Firebase sender and
 * Pinpoint application IDs; the US West 2 region; and the GCM and APNS channel types for Android
 * and iOS.
 */
using System;
using Amazon;
using Amazon.Pinpoint;

namespace Reactor.Common.Infrastructure
{
    public class AwsConstants
    {
        public const string BodyHeader = "pinpoint.notification.body";
        public const string TitleHeader = "pinpoint.notification.title";
        public const string UrlHeader = "pinpoint.url";
        public const string OpenAppHeader = "pinpoint.openApp";

        public const string IdentityPoolId = "YOUR_IDENTITY_POOL_ID";

        public static readonly RegionEndpoint Region = RegionEndpoint.USWest2;
        public const string FirebaseSenderId = "YOUR_FIREBASE_SENDER_ID";
        public const string ApplicationId = "YOUR_PINPOINT_APPLICATION_ID";

        public static readonly ChannelType AndroidChannelType = ChannelType.GCM;
        public static readonly ChannelType IosChannelType = ChannelType.APNS;
    }
}

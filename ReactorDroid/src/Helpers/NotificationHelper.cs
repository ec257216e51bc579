/*
 * Posts a local notification with a title, a text and a tap action, using the notification type
 * stored in the DbService settings. OpenApp opens the app's launch intent and Url opens a view
 * intent for the given address. On Android O and later, the ringer mode can override the stored
 * type, and sound and vibration are set on a channel whose id includes the type. Older versions
 * put sound and vibration on the builder instead. Every call posts under the same id, so a new
 * notification replaces the one already shown.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using MvvmCross;
using MvvmCross.Logging;
using Reactor.Common.Enums;
using Reactor.Common.Services.Db;
using System;

namespace Reactor.Droid.Helpers
{
    class NotificationHelper
    {
        public static void ShowNotification(Context context, string contentTitle, string contentText, ActionType actionType, string url = "")
        {
            // Any failure, including a null launch intent or null system services, is logged, and
            // the notification is dropped.
            try
            {
                var notificationType = new DbService().Settings.NotificationType;

                var alertSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                // For any action type other than OpenApp and Url this stays null, and the
                // notification then has no tap action.
                PendingIntent pendingIntent = null;
                switch (actionType)
                {
                    case ActionType.OpenApp:
                        var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
                        // ClearTop removes any activities above the launch activity if it is
                        // already running in the task.
                        intent.AddFlags(ActivityFlags.ClearTop);
                        // UpdateCurrent with request code 0 means later calls reuse the same
                        // PendingIntent and refresh its extras.
                        pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.UpdateCurrent);
                        break;
                    case ActionType.Url:
                        var viewIntent = new Intent(Intent.ActionView);
                        viewIntent.SetData(Android.Net.Uri.Parse(url));
                        pendingIntent = PendingIntent.GetActivity(context, 0, viewIntent, 0);
                        break;
                }



                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    var audioManager = context.GetSystemService(Context.AudioService) as AudioManager;

                    // In vibrate mode, Default becomes Sound, which only vibrates in the branches
                    // below. Silent mode forces Silent, and normal mode keeps the stored setting.
                    switch (audioManager.RingerMode)
                    {
                        case RingerMode.Vibrate:
                            if (notificationType == Common.Enums.NotificationType.Default)
                            {
                                notificationType = Common.Enums.NotificationType.Sound;
                            }
                            break;
                        case RingerMode.Silent:
                            notificationType = Common.Enums.NotificationType.Silent;
                            break;
                        case RingerMode.Normal:
                            break;
                        default:
                            break;
                    }

                    // The type name is appended because a channel's sound and vibration cannot be
                    // changed after the channel is created, so each type needs its own channel id.
                    // For example, the Sound type appends "Sound" to the base id.
                    var channelId = "AWSNotificationChannel";
                    channelId += notificationType.ToString();

                    NotificationChannel channel = new NotificationChannel(channelId, "AWSNotification", NotificationImportance.Default);

                    Notification.Builder mNotificationBuilder = new Notification.Builder(context, channelId)
                    .SetContentTitle(contentTitle)
                    .SetContentText(contentText)
                    .SetSmallIcon(Resource.Drawable.ic_notification);

                    mNotificationBuilder.SetContentIntent(pendingIntent);

                    if (notificationType == Common.Enums.NotificationType.Default)
                    {
                        // Default plays the default notification tone with alarm usage and
                        // vibrates. The pattern {1000, 1000} waits one second and then vibrates
                        // for one second.
                        AudioAttributes audioAttributes = new AudioAttributes.Builder()
                        .SetContentType(AudioContentType.Sonification)
                        .SetUsage(AudioUsageKind.Alarm).Build();

                        channel.SetSound(alertSound, audioAttributes);
                        channel.SetVibrationPattern(new long[] { 1000, 1000 });
                        channel.EnableVibration(true);
                    }

                    if (notificationType == Common.Enums.NotificationType.Sound)
                    {
                        // Sound clears the channel sound and keeps vibration only.
                        channel.SetSound(null, null);
                        channel.SetVibrationPattern(new long[] { 1000, 1000 });
                        channel.EnableVibration(true);
                    }

                    if (notificationType == Common.Enums.NotificationType.Silent)
                    {
                        // Silent disables both sound and vibration on the channel.
                        channel.SetSound(null, null);
                        channel.EnableVibration(false);
                    }

                    NotificationManager notificationManager =
                    context.GetSystemService(Context.NotificationService) as NotificationManager;

                    notificationManager.CreateNotificationChannel(channel);

                    Notification notify = mNotificationBuilder.Build();
                    // AutoCancel removes the notification when the user taps it. The assignment
                    // replaces any flags the builder had set.
                    notify.Flags = NotificationFlags.AutoCancel;
                    notificationManager.Notify(1001, notify);
                }
                else
                {
                    // Below Android O, sound and vibration are set per notification on the
                    // builder, and the Silent type sets neither.
                    Notification.Builder builder = new Notification.Builder(context)
                    .SetContentTitle(contentTitle)
                    .SetContentText(contentText)
                    .SetSmallIcon(Resource.Drawable.ic_notification);

                    builder.SetContentIntent(pendingIntent);

                    if (notificationType == Common.Enums.NotificationType.Default)
                    {
                        // The five-entry pattern alternates off and on in one-second steps,
                        // starting with a delay, which gives two one-second vibrations.
                        builder.SetVibrate(new long[] { 1000, 1000, 1000, 1000, 1000 })
                        .SetSound(alertSound);
                    }

                    if (notificationType == Common.Enums.NotificationType.Sound)
                    {
                        builder.SetVibrate(new long[] { 1000, 1000, 1000, 1000, 1000 });
                    }

                    NotificationManager notificationManager =
                    context.GetSystemService(Context.NotificationService) as NotificationManager;

                    Notification notify = builder.Build();
                    notify.Flags = NotificationFlags.AutoCancel;
                    notificationManager.Notify(1001, notify);
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when an IoC provider exists; otherwise the failure is
                // silently dropped.
                Mvx.IoCProvider?.Resolve<IMvxLog>().Error("NotificationHelper.ShowNotification " + ex.Message);
            }
        }
    }
}

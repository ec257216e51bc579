/*
 * Builds a support inquiry email from a reactor's identifiers and opens it in the device's mail
 * composer, addressed to the fixed contact constant. The inquiry method puts together the subject
 * and body, then hands them to SendEmail. SendEmail uses an Android-specific service on Android
 * and the Xamarin.Essentials composer everywhere else.
 */
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Reactor.Common.Services
{
    public class ContactService
    {
        #region Settings
        public const string GALBENIX_CONTACT_EMAIL = "support@vendor.example";
        #endregion

        #region Class Methods
        /// <summary>
        /// Resolved from the MvvmCross container on each access, so the service must be registered
        /// before first use.
        /// </summary>
        public static ContactService Instance => Mvx.IoCProvider.Resolve<ContactService>();

        public async Task ContactGalbenix(ReactorModel model)
        {
            //send email with user info and device info
            string subject = StringRes.ReactorConnectInquiry + " {" + Infrastructure.AppSettings.Instance.CurrentCulture?.ToUpper() + "}";
            // With a null model the body is empty but the mail is still composed. Null
            // DeviceDataModel fields print as empty text after their labels.
            string body =
                model == null ? string.Empty
                : StringRes.ReactorInfo + "\n\n" +
                StringRes.IMEI + ": " + model.IMEI + "\n" +
                StringRes.Name + ": " + model.DeviceDataModel?.SystemName + "\n" +
                StringRes.Model + ": " + model.DeviceDataModel?.SystemType + "\n" +
                StringRes.ReactorPartNumber + ": " + model.DeviceDataModel?.ReactorPartNumber + "\n" +
                StringRes.ReactorSerialNumber + ": " + model.DeviceDataModel?.SystemSerialNumber + "\n";

            await SendEmail(subject, body, GALBENIX_CONTACT_EMAIL);
        }

        public async Task SendEmail(string subject, string body, string to)
        {
            // Every exception, including an unsupported mail feature, is caught and dropped, so
            // the returned task never faults.
            try
            {
                // On Android the registered IAndroidEmailService composes the mail and the
                // Essentials path is skipped.
                if (Infrastructure.AppSettings.Instance.Platform == "Android")
                {
                    Mvx.IoCProvider.Resolve<IAndroidEmailService>().Compose(to, null, subject, body);
                    return;
                }

                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = new List<string>() { to },
                };

                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException) { }
            catch (Exception) { }
        }
        #endregion
    }
}

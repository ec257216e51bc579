/*
 * Declares an attribute that tags a member with a header string, and a plain model whose string
 * and list properties carry notification endpoint attributes such as platform, channel, device and
 * locale details.
 */
using System;
using System.Collections.Generic;

namespace Reactor.Common.Models
{
    public class NotificationAttribute : Attribute
    {
        /// <summary>
        /// The header is stored as given, with no check for null or empty text.
        /// </summary>
        public NotificationAttribute(string header)
        {
            Header = header;
        }

        public string Header { get; set; }
    }

    public class PinpointNotificationAttributesModel
    {
        public string Language { get; set; }

        public string Platform { get; set; }

        public string ChannelType { get; set; }

        public string EndpointId { get; set; }

        public string RegistrationId { get; set; }

        public string CountryCode { get; set; }

        public string Version { get; set; }

        public string OptOut { get; set; }

        public List<string> SystemTypes { get; set; }

        public List<string> Imei { get; set; }

        public string Timezone { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string PlatformVersion { get; set; }
    }
}

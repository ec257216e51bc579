// Stand-in for Xamarin.Essentials (throws on plain .NET): a mail to compose.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Recipients, subject and body of a mail.
    /// </summary>
    public class EmailMessage
    {
        public List<string> To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }
}

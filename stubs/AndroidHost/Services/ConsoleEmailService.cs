// Stand-in for the Android AndroidEmailService (starts the mail composer): prints the mail.
using System;
using System.Collections.Concurrent;
using Reactor.Common.Interfaces;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Prints each mail the app composes and keeps it as text.
    /// </summary>
    public class ConsoleEmailService : IAndroidEmailService
    {
        /// <summary>
        /// Mails composed so far, as printed.
        /// </summary>
        public static ConcurrentQueue<string> Composed { get; } = new ConcurrentQueue<string>();

        public void Compose(string to, string cc = null, string subject = null, string body = null)
        {
            string mail = "to: " + to + "\ncc: " + cc + "\nsubject: " + subject + "\n" + body;
            Composed.Enqueue(mail);
            Console.WriteLine("[mail]\n" + mail);
        }
    }
}

// Stand-in for Xamarin.Essentials (throws on plain .NET): composes a mail by handing it to the host.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Gives each mail to Composed, which prints it unless the host sets its own handler.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// Host plumbing: receives each mail composed.
        /// </summary>
        public static Action<EmailMessage> Composed { get; set; } = message =>
            Console.WriteLine("[mail] to " + string.Join(", ", message.To ?? new List<string>()) + ": " + message.Subject + Environment.NewLine + message.Body);

        public static Task ComposeAsync(EmailMessage message)
        {
            Composed?.Invoke(message);
            return Task.CompletedTask;
        }
    }
}

using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published by the platform when the app comes back to the foreground.
    /// </summary>
    public class EnterForegroundMessage : MvxMessage
    {
        public EnterForegroundMessage(object sender) : base(sender)
        {
        }
    }
}

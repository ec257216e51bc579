using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published by the platform when the app goes to the background.
    /// </summary>
    public class EnterBackgroundMessage : MvxMessage
    {
        public EnterBackgroundMessage(object sender) : base(sender)
        {
        }
    }
}

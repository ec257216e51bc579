using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published when the user signs in or out.
    /// </summary>
    public class ChangeSignInStateMessage : MvxMessage
    {
        public ChangeSignInStateMessage(object sender) : base(sender)
        {
        }
    }
}

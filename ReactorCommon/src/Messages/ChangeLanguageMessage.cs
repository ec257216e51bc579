using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published after the user picks another app language.
    /// </summary>
    public class ChangeLanguageMessage : MvxMessage
    {
        public ChangeLanguageMessage(object sender) : base(sender)
        {
        }
    }
}

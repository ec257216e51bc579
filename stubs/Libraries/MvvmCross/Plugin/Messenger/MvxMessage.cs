// Stand-in for MvvmCross.Plugin.Messenger (not served here): base class of messages.
namespace MvvmCross.Plugin.Messenger
{
    /// <summary>A message published through <see cref="IMvxMessenger"/>.</summary>
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}

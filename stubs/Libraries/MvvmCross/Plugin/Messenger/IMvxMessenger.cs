// Stand-in for MvvmCross.Plugin.Messenger (not served here): messenger contract.
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>Publishes messages to subscribers of their type.</summary>
    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}

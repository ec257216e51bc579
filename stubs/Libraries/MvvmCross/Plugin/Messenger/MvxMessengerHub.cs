// Stand-in for MvvmCross.Plugin.Messenger (not served here): in-process messenger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Delivers each published message, on the publishing thread, to every subscriber of its type;
    /// subscribers are held strongly until they unsubscribe.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Action<object>>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Action<object>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var token = new MvxSubscriptionToken(Guid.NewGuid());
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var subscribers))
                {
                    subscribers = new Dictionary<Guid, Action<object>>();
                    _subscriptions[typeof(TMessage)] = subscribers;
                }

                // The subscriber's action is held strongly until Unsubscribe, whereas MvvmCross by
                // default keeps only a weak reference, so a subscriber that is never unsubscribed
                // stays alive here.
                subscribers[token.Id] = message => deliveryAction((TMessage)message);
            }

            return token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            lock (_lock)
            {
                if (subscriptionId != null && _subscriptions.TryGetValue(typeof(TMessage), out var subscribers))
                {
                    subscribers.Remove(subscriptionId.Id);
                }
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<object>> deliveries;
            lock (_lock)
            {
                deliveries = _subscriptions.TryGetValue(typeof(TMessage), out var subscribers)
                    ? subscribers.Values.ToList()
                    : new List<Action<object>>();
            }

            foreach (var delivery in deliveries)
            {
                delivery(message);
            }
        }
    }
}

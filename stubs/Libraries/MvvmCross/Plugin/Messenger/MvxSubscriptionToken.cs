// Stand-in for MvvmCross.Plugin.Messenger (not served here): identifies a subscription.
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>Returned by Subscribe; given back to Unsubscribe.</summary>
    public class MvxSubscriptionToken
    {
        public MvxSubscriptionToken(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}

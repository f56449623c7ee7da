// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events): the token a subscription is known by.
using System;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>Identifies one subscription to an event; hand it back to Unsubscribe.</summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token == other._token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }
    }
}

// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events): an event with a payload.
using System;
using System.Linq;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>An event that hands a payload of type TPayload to its subscribers.</summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Subscribes the action. A weakly held subscriber (keepSubscriberReferenceAlive false) stops
        /// receiving once it is collected; the filter, when given, decides per payload whether it is called.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
            bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            return InternalSubscribe(new Subscription(action, filter, threadOption, keepSubscriberReferenceAlive));
        }

        /// <summary>Delivers the payload to every live subscriber whose filter accepts it.</summary>
        public virtual void Publish(TPayload payload)
        {
            Publish(payload, null);
        }

        /// <summary>
        /// Delivers the payload; when onSubscriberError is given, a subscriber's exception is handed to it
        /// and the other subscribers still get the payload.
        /// </summary>
        protected void Publish(TPayload payload, Action<Exception> onSubscriberError)
        {
            foreach (Subscription subscription in LiveSubscriptions())
            {
                var action = (Action<TPayload>)subscription.GetAction();
                if (action == null)
                    continue;
                var filter = (Predicate<TPayload>)subscription.Filter;
                Dispatch(subscription.ThreadOption, () =>
                {
                    try
                    {
                        if (filter == null || filter(payload))
                            action(payload);
                    }
                    catch (Exception ex) when (onSubscriberError != null)
                    {
                        onSubscriberError(ex);
                    }
                });
            }
        }

        /// <summary>The token of the action's subscription, or null when it is not subscribed.</summary>
        protected SubscriptionToken FindToken(Action<TPayload> subscriber)
        {
            Subscription found = LiveSubscriptions().FirstOrDefault(s => s.Matches(subscriber));
            return found == null ? null : found.Token;
        }

        /// <summary>Removes every subscription of this action.</summary>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            RemoveSubscriptions(s => s.Matches(subscriber));
        }

        /// <summary>True while the action is subscribed.</summary>
        public virtual bool Contains(Action<TPayload> subscriber)
        {
            return LiveSubscriptions().Any(s => s.Matches(subscriber));
        }
    }
}

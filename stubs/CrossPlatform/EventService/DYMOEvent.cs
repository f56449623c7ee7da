// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Services.ServiceImplementations.EventService):
// the program's events, built on the Prism event stand-in.
using System;
using Microsoft.Practices.Prism.Events;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
    /// <summary>How a subscriber is held and where it is called.</summary>
    public enum EDYMOEventType
    {
        /// <summary>Held strongly, called on the publishing thread.</summary>
        Standard,
        /// <summary>Held strongly, called on the UI thread.</summary>
        UIRelated,
        /// <summary>Held weakly, called on the publishing thread; one subscription per handler.</summary>
        UniqueWeak
    }

    /// <summary>
    /// An event of the program carrying a payload of type T. Subscribe hands back a ticket (kept as object by
    /// callers) that Unsubscribe takes back.
    /// </summary>
    public class DYMOEvent<T> : CompositePresentationEvent<T>
    {
        public object Subscribe(Action<T> action)
        {
            return Subscribe(action, EDYMOEventType.Standard);
        }

        public object Subscribe(Action<T> action, EDYMOEventType eventType)
        {
            switch (eventType)
            {
                case EDYMOEventType.UIRelated:
                    // Made off the UI thread, the event learns the UI thread from its first UI-related subscriber.
                    if (SynchronizationContext == null)
                        SynchronizationContext = System.Threading.SynchronizationContext.Current;
                    return Subscribe(action, ThreadOption.UIThread, true, null);
                case EDYMOEventType.UniqueWeak:
                    return FindToken(action) ?? Subscribe(action, ThreadOption.PublisherThread, false, null);
                default:
                    return Subscribe(action, ThreadOption.PublisherThread, true, null);
            }
        }

        /// <summary>Removes the subscription a ticket from Subscribe stands for.</summary>
        public void Unsubscribe(object ticket)
        {
            var token = ticket as SubscriptionToken;
            if (token != null)
                base.Unsubscribe(token);
        }

        /// <summary>Removes every subscription of this handler (declared here so a method group binds to it, not to object).</summary>
        public new void Unsubscribe(Action<T> subscriber)
        {
            base.Unsubscribe(subscriber);
        }

        /// <summary>Publishes the payload type's default value.</summary>
        public void Publish()
        {
            Publish(default(T));
        }

        /// <summary>
        /// Publishes the payload; when onSubscriberError is given, a subscriber's exception goes to it instead of
        /// stopping the delivery, and onPublished runs once every subscriber has been handed the payload.
        /// </summary>
        public void Publish(T payload, Action<Exception> onSubscriberError, Action onPublished)
        {
            if (onSubscriberError == null)
            {
                Publish(payload);
            }
            else
            {
                Publish(payload, onSubscriberError);
            }
            if (onPublished != null)
                onPublished();
        }
    }
}

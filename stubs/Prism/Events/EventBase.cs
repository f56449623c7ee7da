// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events): the base of every event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of one event and delivers a published payload to each live one.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>The UI thread's context, used for ThreadOption.UIThread; set by the aggregator.</summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>Removes the subscription the token stands for.</summary>
        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        /// <summary>True while the token's subscription is still held.</summary>
        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.Token.Equals(token));
            }
        }

        protected SubscriptionToken InternalSubscribe(Subscription subscription)
        {
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        /// <summary>Live subscriptions, in the order they were made; dead weak ones are dropped.</summary>
        protected List<Subscription> LiveSubscriptions()
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                return _subscriptions.ToList();
            }
        }

        protected void RemoveSubscriptions(Predicate<Subscription> match)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(match);
            }
        }

        /// <summary>Runs the action on the thread the option asks for.</summary>
        protected void Dispatch(ThreadOption option, Action action)
        {
            switch (option)
            {
                case ThreadOption.BackgroundThread:
                    ThreadPool.QueueUserWorkItem(_ => action());
                    break;
                case ThreadOption.UIThread:
                    SynchronizationContext context = SynchronizationContext;
                    if (context == null || context == SynchronizationContext.Current)
                        action();
                    else
                        context.Post(_ => action(), null);
                    break;
                default:
                    action();
                    break;
            }
        }

        /// <summary>
        /// One subscriber: its delegate held strongly or weakly, where it is called, and an optional filter.
        /// </summary>
        protected class Subscription
        {
            private readonly Delegate _strong;
            private readonly WeakReference _target;
            private readonly System.Reflection.MethodInfo _method;

            public Subscription(Delegate action, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            {
                Token = new SubscriptionToken();
                Filter = filter;
                ThreadOption = threadOption;
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    DelegateType = action.GetType();
                }
            }

            public SubscriptionToken Token { get; }
            public Delegate Filter { get; }
            public ThreadOption ThreadOption { get; }
            private Type DelegateType { get; }

            public bool IsAlive
            {
                get { return _strong != null || _target.IsAlive; }
            }

            /// <summary>The subscriber's delegate, or null once a weakly held subscriber is gone.</summary>
            public Delegate GetAction()
            {
                if (_strong != null)
                    return _strong;
                object target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(DelegateType, target, _method);
            }

            public bool Matches(Delegate action)
            {
                if (_strong != null)
                    return _strong.Equals(action);
                return _method == action.Method && ReferenceEquals(_target.Target, action.Target);
            }
        }
    }
}

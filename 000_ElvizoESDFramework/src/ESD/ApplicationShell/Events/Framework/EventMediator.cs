/*
 * Routes each fired event to the subscriptions filed under its exact runtime type, so a handler
 * subscribed to a base type such as AbstractEvent gets nothing when a derived event is fired.
 * Subscribe and Unsubscribe edit per-type lists under a lock on the dictionary. FireEvent copies
 * the matching list under that lock and then notifies outside it, in subscription order.
 */
using System;
using System.Collections.Generic;

using log4net;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// The program's one event mediator. Handlers run on the thread that fires the event.
    /// </summary>
    public class EventMediator : IEventMediator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EventMediator));

        private readonly Dictionary<Type, List<IEventSubscription>> subscriptions =
            new Dictionary<Type, List<IEventSubscription>>();

        public void Subscribe(IEventSubscription subscription)
        {
            if (subscription == null)
                throw new ArgumentNullException("subscription");

            lock (subscriptions)
            {
                List<IEventSubscription> list;
                // A type's list is made on its first subscription; Unsubscribe leaves an emptied
                // list in place, so a later FireEvent finds it, logs nothing and notifies nobody.
                if (!subscriptions.TryGetValue(subscription.EventType, out list))
                {
                    list = new List<IEventSubscription>();
                    subscriptions[subscription.EventType] = list;
                }
                // Subscribing the same subscription twice adds it once, so its handler still runs
                // once per event.
                if (!list.Contains(subscription))
                {
                    list.Add(subscription);
                }
            }
        }

        public void Unsubscribe(IEventSubscription subscription)
        {
            if (subscription == null)
                return;

            lock (subscriptions)
            {
                List<IEventSubscription> list;
                if (subscriptions.TryGetValue(subscription.EventType, out list))
                {
                    list.Remove(subscription);
                }
            }
        }

        public void FireEvent(IApplicationEvent applicationEvent)
        {
            if (applicationEvent == null)
                throw new ArgumentNullException("applicationEvent");

            IEventSubscription[] receivers;
            lock (subscriptions)
            {
                List<IEventSubscription> list;
                if (!subscriptions.TryGetValue(applicationEvent.GetType(), out list))
                {
                    log.Debug("No subscriber for " + applicationEvent.GetType().Name);
                    return;
                }
                // A handler may subscribe or unsubscribe while the event is handed out.
                receivers = list.ToArray();
            }

            // An exception thrown by a handler goes up to the caller of FireEvent, and the
            // receivers after it are not notified.
            foreach (IEventSubscription receiver in receivers)
            {
                receiver.Notify(applicationEvent);
            }
        }
    }
}

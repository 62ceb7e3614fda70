using System;
using System.Reflection;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Keeps a set of subscriptions on whichever mediator is current: setting
    /// <see cref="EventMediator"/> moves them from the old mediator to the new one.
    /// </summary>
    public class EventHelper : IDisposable
    {
        private readonly IEventSubscription[] subscriptions;
        private IEventMediator eventMediator;

        public EventHelper(IEventSubscription[] subscriptions)
        {
            this.subscriptions = subscriptions ?? new IEventSubscription[0];
        }

        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set
            {
                if (eventMediator == value)
                    return;

                Unsubscribe();
                eventMediator = value;
                if (eventMediator != null)
                {
                    foreach (IEventSubscription subscription in subscriptions)
                    {
                        eventMediator.Subscribe(subscription);
                    }
                }
            }
        }

        /// <summary>
        /// Fires through the current mediator; throws when there is none.
        /// </summary>
        public void FireEvent(IApplicationEvent applicationEvent)
        {
            if (eventMediator == null)
                throw new InvalidOperationException("No event mediator is set.");

            eventMediator.FireEvent(applicationEvent);
        }

        /// <summary>
        /// Removes the subscriptions from the current mediator.
        /// </summary>
        public void Dispose()
        {
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            if (eventMediator != null)
            {
                foreach (IEventSubscription subscription in subscriptions)
                {
                    eventMediator.Unsubscribe(subscription);
                }
            }
        }

        /// <summary>
        /// Sets the writable EventMediator property of target, if it has one.
        /// </summary>
        public static void SetEventMediator(object target, IEventMediator eventMediator)
        {
            if (target == null)
                return;

            foreach (PropertyInfo property in target.GetType().GetProperties())
            {
                if (property.Name == "EventMediator" && property.CanWrite
                    && property.PropertyType.IsAssignableFrom(eventMediator == null ? typeof(IEventMediator) : eventMediator.GetType()))
                {
                    property.SetValue(target, eventMediator, null);
                    return;
                }
            }
        }
    }
}

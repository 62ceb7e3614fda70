/*
 * Binds one handler to one event type. The mediator files it under EventType and calls Notify,
 * which invokes the handler directly on the firing thread. The constructor rejects nulls, so
 * Notify never meets a null handler or an unfiled type.
 */
using System;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// A subscription of one handler to one event type.
    /// </summary>
    public class EventSubscription : IEventSubscription
    {
        private readonly Type eventType;
        private readonly EventFiredHandler handler;

        public EventSubscription(Type eventType, EventFiredHandler handler)
        {
            if (eventType == null)
                throw new ArgumentNullException("eventType");
            if (handler == null)
                throw new ArgumentNullException("handler");

            this.eventType = eventType;
            this.handler = handler;
        }

        public Type EventType
        {
            get { return eventType; }
        }

        public void Notify(IApplicationEvent applicationEvent)
        {
            handler(applicationEvent);
        }
    }
}

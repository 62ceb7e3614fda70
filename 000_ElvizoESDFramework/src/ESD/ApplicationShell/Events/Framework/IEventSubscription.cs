using System;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Pairs an event type with the handler that wants it.
    /// </summary>
    public interface IEventSubscription
    {
        /// <summary>
        /// The exact type of event the handler receives.
        /// </summary>
        Type EventType { get; }

        /// <summary>
        /// Passes the event on to the handler.
        /// </summary>
        void Notify(IApplicationEvent applicationEvent);
    }
}

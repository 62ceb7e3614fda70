using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.ApplicationShell.Events
{
    /// <summary>
    /// Base of the program's events.
    /// </summary>
    public abstract class AbstractEvent : IApplicationEvent
    {
        /// <summary>
        /// The name of the event's class.
        /// </summary>
        public string EventName
        {
            get { return GetType().Name; }
        }
    }
}

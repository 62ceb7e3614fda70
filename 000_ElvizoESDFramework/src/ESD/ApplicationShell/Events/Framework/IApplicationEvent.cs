namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Marks a message that travels through the <see cref="IEventMediator"/>. Subscribers are
    /// matched on the event's exact type.
    /// </summary>
    public interface IApplicationEvent
    {
        /// <summary>
        /// The event's name, for logging.
        /// </summary>
        string EventName { get; }
    }
}

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Carries events from the part that raises them to every part that subscribed to their type,
    /// so the two need not know each other.
    /// </summary>
    public interface IEventMediator
    {
        void Subscribe(IEventSubscription subscription);

        void Unsubscribe(IEventSubscription subscription);

        /// <summary>
        /// Hands the event to the subscribers of its exact type, in the order they subscribed.
        /// </summary>
        void FireEvent(IApplicationEvent applicationEvent);
    }
}

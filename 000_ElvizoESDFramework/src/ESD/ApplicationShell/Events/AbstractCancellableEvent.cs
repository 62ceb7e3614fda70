namespace Elvizo.ESD.ApplicationShell.Events
{
    /// <summary>
    /// Base of the events that announce a step a handler may want to stop.
    /// </summary>
    public abstract class AbstractCancellableEvent : AbstractEvent
    {
    }
}

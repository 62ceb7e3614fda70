namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Called with the event that was fired.
    /// </summary>
    public delegate void EventFiredHandler(IApplicationEvent applicationEvent);
}

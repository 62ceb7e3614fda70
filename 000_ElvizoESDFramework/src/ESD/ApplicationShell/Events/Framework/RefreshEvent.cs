using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    /// <summary>
    /// Asks every view of server state to reload it.
    /// </summary>
    public class RefreshEvent : AbstractEvent
    {
    }
}

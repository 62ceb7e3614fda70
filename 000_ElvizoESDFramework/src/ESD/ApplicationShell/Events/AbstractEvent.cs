using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.ApplicationShell.Events
{
    /// <summary>
    /// Base of the program's events.
    /// </summary>
    public abstract class AbstractEvent : IApplicationEvent
    {
    }
}

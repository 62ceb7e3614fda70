using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
    /// <summary>
    /// Announces that a flow was stored on the server.
    /// </summary>
    public interface IFlowSavedEvent : IApplicationEvent
    {
    }
}

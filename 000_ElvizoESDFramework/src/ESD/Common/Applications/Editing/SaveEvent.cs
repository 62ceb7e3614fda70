using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Asks the main window to save the flow of the editor that has the focus.
    /// </summary>
    public class SaveEvent : AbstractEvent
    {
    }
}

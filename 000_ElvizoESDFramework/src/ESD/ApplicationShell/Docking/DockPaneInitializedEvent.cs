using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.ApplicationShell.Docking
{
    /// <summary>
    /// Fired by a pane once it has been initialized.
    /// </summary>
    public class DockPaneInitializedEvent : AbstractEvent
    {
        public DockPaneInitializedEvent(DockPane dockPane)
        {
            DockPane = dockPane;
        }

        public DockPane DockPane { get; private set; }
    }
}

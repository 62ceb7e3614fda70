// Stand-in for Infragistics.Win.UltraWinDock.DockablePaneBase: a pane the main window docks, which code can reopen, show and activate.
namespace Infragistics.Win.UltraWinDock
{
    /// <summary>
    /// A docked pane. The window that docks it implements showing and focusing it; editors reopen a closed pane
    /// (<see cref="Closed"/> = false), show it and activate it.
    /// </summary>
    public abstract class DockablePaneBase
    {
        /// <summary>
        /// True while the pane is closed (not shown at all).
        /// </summary>
        public virtual bool Closed { get; set; }

        /// <summary>
        /// Shows the pane.
        /// </summary>
        public abstract void Show();

        /// <summary>
        /// Gives the pane the focus.
        /// </summary>
        public abstract void Activate();
    }
}

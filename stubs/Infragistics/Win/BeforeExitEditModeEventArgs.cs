// Stand-in for Infragistics.Win.BeforeExitEditModeEventArgs: raised before an editor leaves edit mode.
using System.ComponentModel;

namespace Infragistics.Win
{
    /// <summary>
    /// Raised before an editor leaves edit mode; Cancel keeps it editing.
    /// </summary>
    public class BeforeExitEditModeEventArgs : CancelEventArgs
    {
    }

    public delegate void BeforeExitEditModeEventHandler(object sender, BeforeExitEditModeEventArgs e);
}

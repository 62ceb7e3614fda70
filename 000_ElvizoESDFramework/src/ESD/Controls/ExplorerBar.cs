using Infragistics.Win.UltraWinExplorerBar;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's explorer bar: groups of clickable items, such as the task list.
    /// </summary>
    public class ExplorerBar : UltraExplorerBar
    {
    }
}

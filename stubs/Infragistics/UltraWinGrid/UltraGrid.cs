// Stand-in for Infragistics.Win.UltraWinGrid.UltraGrid: the data grid control (see UltraGridBase).
using System.ComponentModel;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The grid control placed on forms.
    /// </summary>
    [ToolboxItem(true)]
    public class UltraGrid : UltraGridBase
    {
    }
}

using Infragistics.Win.UltraWinToolbars;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's manager of toolbars and context menus.
    /// </summary>
    public class ToolBarsManager : UltraToolbarsManager
    {
    }
}

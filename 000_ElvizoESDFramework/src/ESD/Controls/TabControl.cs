using Infragistics.Win.UltraWinTabControl;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's tab control.
    /// </summary>
    public class TabControl : UltraTabControl
    {
    }
}

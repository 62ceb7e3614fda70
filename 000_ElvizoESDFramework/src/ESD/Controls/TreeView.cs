using Infragistics.Win.UltraWinTree;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's tree.
    /// </summary>
    public class TreeView : UltraTree
    {
    }
}

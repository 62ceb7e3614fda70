// Stand-in for the Infragistics.Win.UltraWinExplorerBar style enums.
namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum ItemStyle { Default, Hyperlink, Separator }

    public enum GroupStyle { Default, LargeImagesWithText }

    public enum ScrollbarStyle { Default }

    /// <summary>
    /// The real enum has more styles, such as Listbar.
    /// </summary>
    public enum UltraExplorerBarStyle { ExplorerBar, VisualStudio2005Toolbox }

    public enum UltraExplorerBarViewStyle { Default, XPExplorerBar, Office2003 }
}

// Stand-in for the Infragistics.Win.UltraWinExplorerBar style enums.
namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum ItemStyle { Default, Button, Hyperlink, Label, Separator, StateButton }

    public enum GroupStyle { Default, SmallImagesWithText, LargeImagesWithText, LargeImagesOnly, ControlContainer }

    public enum ScrollbarStyle { Default, Always, Never }

    public enum UltraExplorerBarStyle { ExplorerBar, Listbar, OutlookNavigationPane, Toolbox, VisualStudio2005Toolbox }

    public enum UltraExplorerBarViewStyle { Default, Standard, XP, XPExplorerBar, Office2000, Office2003, Office2007, VisualStudio2005 }
}

// Stand-in for the Infragistics.Win.UltraWinTree setting enums (selection, node style, sorting, expansion, view style).
namespace Infragistics.Win.UltraWinTree
{
    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }

    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand, CheckOnDisplay }

    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionButton, Synchronized }

    public enum SortType { Default, None, Ascending, Descending }

    public enum ExpandAllType { Always, OnlyNodesWithChildren }

    public enum ViewStyle { Default, Standard, OutlookExpress, Grid, FreeForm }
}

// Stand-in for the Infragistics.Win.UltraWinTree setting enums (selection, node style, sorting, expansion, view style).
namespace Infragistics.Win.UltraWinTree
{
    public enum SelectType { Default, Single, Extended, ExtendedAutoDrag }

    public enum ShowExpansionIndicator { Default, CheckOnDisplay }

    public enum NodeStyle { Default, CheckBox, CheckBoxTriState }

    public enum SortType { Default, Ascending, Descending }

    public enum ExpandAllType { Always, OnlyNodesWithChildren }

    public enum ViewStyle { Default, Standard }
}

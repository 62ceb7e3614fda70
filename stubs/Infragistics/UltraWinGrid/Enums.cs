// Stand-in for the Infragistics.Win.UltraWinGrid setting enums (click, select, sort, scroll and layout styles).
using System;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Unlike Infragistics' Activation, this stub has no ActivateOnly member.
    /// </summary>
    public enum Activation { AllowEdit, NoEdit, Disabled }

    public enum AllowAddNew { Default, No, TemplateOnBottom, TemplateOnTop, TemplateOnTopWithTabRepeat, FixedAddRowOnTop }

    public enum AllowColMoving { Default, NotAllowed }

    public enum AllowColSwapping { Default, NotAllowed }

    [Flags]
    public enum AllowMultiCellOperation { Default = 0, Copy = 2, Cut = 8, Paste = 32 }

    /// <summary>
    /// Unlike Infragistics' AutoFitStyle, this stub has no ExtendLastColumn member.
    /// </summary>
    public enum AutoFitStyle { None, ResizeAllColumns }

    public enum BandOrigin { PreRowArea, RowSelector, RowCellArea }

    public enum ButtonDisplayStyle { Always, OnMouseEnter }

    public enum CellClickAction { Default, Edit, RowSelect, CellSelect, EditAndSelectText }

    public enum ColumnAutoSizeMode { Default, AllRowsInBand }

    public enum ColumnStyle { Default, Edit, EditButton, CheckBox, TriStateCheckBox, DropDownList, Button, DropDownCalendar }

    public enum EmptyRowStyle { AlignWithDataRows }

    public enum ExcludeFromColumnChooser { Default, True }

    public enum GridRowType { DataRow }

    public enum GroupByRowInitialExpansionState { Default, Expanded }

    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti, ExternalSortSingle, ExternalSortMulti }

    public enum InvalidValueBehavior { Default, RetainValueAndFocus }

    public enum RowConnectorStyle { Default, None }

    public enum RowSelectorHeaderStyle { Default, None, ColumnChooserButton }

    public enum RowSizing { Default, Fixed }

    public enum ScrollBounds { Scroll, ScrollToLastItem, ScrollToFill }

    public enum ScrollStyle { Deferred, Immediate }

    public enum SelectType { Default, None, Single, Extended, SingleAutoDrag }

    public enum ShowExpansionIndicator { Default, CheckOnExpand }

    public enum SortIndicator { None, Ascending, Descending, Disabled }

    public enum SupportDataErrorInfo { Default, RowsAndCells }

    public enum TabNavigation { NextCell, NextControl, NextControlOnLastCell }

    public enum TipStyle { Default, Hide }

    public enum UltraComboStyle { DropDown, DropDownList }

    public enum UltraGridAction { None, EnterEditMode, ExitEditMode, CopyCells, CutCells, PasteCells, NextRow, PrevRow }

    public enum UpdateMode { OnRowChange, OnCellChangeOrLostFocus }

    public enum ViewStyle { SingleBand, MultiBand }

    public enum ViewStyleBand { Vertical, OutlookGroupBy }

    public enum VisibleRelation { First, Last, Next }
}

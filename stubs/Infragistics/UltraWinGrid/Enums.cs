// Stand-in for the Infragistics.Win.UltraWinGrid setting enums (click, select, sort, scroll and layout styles).
using System;

namespace Infragistics.Win.UltraWinGrid
{
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }

    public enum AllowAddNew { Default, No, Yes, TemplateOnBottom, TemplateOnTop, TemplateOnTopWithTabRepeat, FixedAddRowOnTop, FixedAddRowOnBottom }

    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }

    public enum AllowColSwapping { Default, NotAllowed, WithinBand, WithinGroup }

    [Flags]
    public enum AllowMultiCellOperation { Default = 0, None = 1, Copy = 2, CopyWithHeaders = 4, Cut = 8, Delete = 16, Paste = 32, Undo = 64, Redo = 128 }

    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }

    public enum BandOrigin { PreRowArea, RowSelector, RowCellArea }

    public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseEnterOrFocus, OnCellActivate, OnRowActivate }

    public enum CellClickAction { Default, Edit, RowSelect, CellSelect, EditAndSelectText }

    public enum ColumnAutoSizeMode { Default, None, VisibleRows, SiblingRowsOnly, AllRowsInBand }

    public enum ColumnStyle { Default, Edit, EditButton, CheckBox, TriStateCheckBox, DropDown, DropDownList, DropDownValidate, Button, DropDownCalendar, Date, DateTime, Time, Integer, Double, URL }

    public enum EmptyRowStyle { AlignWithDataRows, ExtendFirstCell, ExtendRowSelector, HideRowSelector, PrefixWithEmptyCell }

    public enum ExcludeFromColumnChooser { Default, True, False }

    public enum GridRowType { DataRow, GroupByRow }

    public enum GroupByRowInitialExpansionState { Default, Collapsed, Expanded }

    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti, ExternalSortSingle, ExternalSortMulti }

    public enum InvalidValueBehavior { Default, RevertValue, RevertValueAndRetainFocus, RetainValueAndFocus }

    public enum RowConnectorStyle { Default, None, Dotted, Dashed, Solid, Inset, Raised }

    public enum RowSelectorHeaderStyle { Default, None, ExtendFirstColumn, SeparateElement, ColumnChooserButton, ColumnChooserButtonFixedSize }

    public enum RowSizing { Default, Fixed, Free, Sychronized, AutoFixed, AutoFree }

    public enum ScrollBounds { Scroll, ScrollToLastItem, ScrollToFill }

    public enum ScrollStyle { Deferred, Immediate }

    public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }

    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand, CheckOnDisplay }

    public enum SortIndicator { None, Ascending, Descending, Disabled }

    public enum SupportDataErrorInfo { Default, None, RowsOnly, CellsOnly, RowsAndCells }

    public enum TabNavigation { NextCell, NextControl, NextControlOnLastCell }

    public enum TipStyle { Default, Show, Hide }

    public enum UltraComboStyle { DropDown, DropDownList }

    public enum UltraGridAction { None, EnterEditMode, ExitEditMode, CopyCells, CutCells, PasteCells, DeleteCells, Undo, Redo, NextRow, PrevRow }

    public enum UpdateMode { OnRowChange, OnCellChange, OnUpdate, OnRowChangeOrLostFocus, OnCellChangeOrLostFocus }

    public enum ViewStyle { SingleBand, MultiBand }

    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }

    public enum VisibleRelation { First, Last, Next, Previous }
}

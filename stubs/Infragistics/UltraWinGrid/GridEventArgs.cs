// Stand-in for the Infragistics.Win.UltraWinGrid event arguments and handler types the grid raises.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The layout, raised once the bands are made from the bound data.
    /// </summary>
    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout)
        {
            Layout = layout;
        }

        public UltraGridLayout Layout { get; private set; }
    }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    /// <summary>
    /// A row about to be shown, or shown again after its data changed.
    /// </summary>
    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);

    /// <summary>
    /// What kind of item the selection changed for.
    /// </summary>
    public class AfterSelectChangeEventArgs : EventArgs
    {
        public AfterSelectChangeEventArgs(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

    /// <summary>
    /// A cell an action happened on.
    /// </summary>
    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; private set; }
    }

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    /// <summary>
    /// A cell an action is about to happen on; Cancel stops it.
    /// </summary>
    public class CancelableCellEventArgs : CancelEventArgs
    {
        public CancelableCellEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; private set; }
    }

    public delegate void CancelableCellEventHandler(object sender, CancelableCellEventArgs e);

    /// <summary>
    /// A cell about to take <see cref="NewValue"/>; Cancel keeps the old value.
    /// </summary>
    public class BeforeCellUpdateEventArgs : CancelEventArgs
    {
        public BeforeCellUpdateEventArgs(UltraGridCell cell, object newValue)
        {
            Cell = cell;
            NewValue = newValue;
        }

        public UltraGridCell Cell { get; private set; }

        public object NewValue { get; private set; }
    }

    public delegate void BeforeCellUpdateEventHandler(object sender, BeforeCellUpdateEventArgs e);

    /// <summary>
    /// Rows about to be deleted; Cancel keeps them, DisplayPromptMsg false skips the grid's own question.
    /// </summary>
    public class BeforeRowsDeletedEventArgs : CancelEventArgs
    {
        public BeforeRowsDeletedEventArgs(UltraGridRow[] rows, bool displayPromptMsg)
        {
            Rows = rows;
            DisplayPromptMsg = displayPromptMsg;
        }

        public UltraGridRow[] Rows { get; private set; }

        public bool DisplayPromptMsg { get; set; }
    }

    public delegate void BeforeRowsDeletedEventHandler(object sender, BeforeRowsDeletedEventArgs e);

    /// <summary>
    /// A row about to be added to <see cref="Band"/> under <see cref="ParentRow"/>; Cancel stops it.
    /// </summary>
    public class BeforeRowInsertEventArgs : CancelEventArgs
    {
        public BeforeRowInsertEventArgs(UltraGridBand band, UltraGridRow parentRow)
        {
            Band = band;
            ParentRow = parentRow;
        }

        public UltraGridBand Band { get; private set; }

        public UltraGridRow ParentRow { get; private set; }
    }

    public delegate void BeforeRowInsertEventHandler(object sender, BeforeRowInsertEventArgs e);

    /// <summary>
    /// A row an action happened on.
    /// </summary>
    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    /// <summary>
    /// A band an action happened on.
    /// </summary>
    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(UltraGridBand band)
        {
            Band = band;
        }

        public UltraGridBand Band { get; private set; }
    }

    public delegate void BandEventHandler(object sender, BandEventArgs e);

    /// <summary>
    /// The sort about to be applied to <see cref="Band"/>; Cancel keeps the old one.
    /// </summary>
    public class BeforeSortChangeEventArgs : CancelEventArgs
    {
        public BeforeSortChangeEventArgs(UltraGridBand band, UltraGridColumn[] sortedColumns)
        {
            Band = band;
            SortedColumns = sortedColumns;
        }

        public UltraGridBand Band { get; private set; }

        public UltraGridColumn[] SortedColumns { get; private set; }
    }

    public delegate void BeforeSortChangeEventHandler(object sender, BeforeSortChangeEventArgs e);

    /// <summary>
    /// The column chooser about to open; Cancel keeps it closed.
    /// </summary>
    public class BeforeColumnChooserDisplayedEventArgs : CancelEventArgs
    {
        public BeforeColumnChooserDisplayedEventArgs(ColumnChooserDialog dialog)
        {
            Dialog = dialog;
        }

        public ColumnChooserDialog Dialog { get; private set; }
    }

    public delegate void BeforeColumnChooserDisplayedEventHandler(object sender, BeforeColumnChooserDisplayedEventArgs e);
}

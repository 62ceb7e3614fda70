/*
 * Presents the input rows for a dataflow interface inspection in an Infragistics grid bound to a
 * DataSet, and keeps that data in step with a DataflowInterfaceInspectionModel. Callers pass a
 * schema to SetInputGridSchema, where the model rebuilds the DataSet and the grid binds a copy of
 * it, hides index columns and gives child bands their captions. SaveChanges then hands the grid's
 * DataSet back to the model. Grid events link parent and child index columns on insert, enforce
 * the model's MaxRows and add rows ahead of a paste. The first edit after a clean state sets
 * isDirty and fires one InspectionInputChangedEvent through the mediator; SaveChanges and
 * Initialize clear the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.Utilities;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using Resources = Elvizo.ESD.Dataflows.Properties.Resources;

namespace Elvizo.ESD.Dataflows.BuiltIns.Inspection
{
    /// <summary>
    /// This class handles the UI and the business logic for the Dataflow Interface Inspection Input grid.
    /// </summary>
    public class DataflowInterfaceInspectionInputControl : UserControl
    {
        #region Fields

        // Infragistics image names.
        private const string typeListIcon = "type_list.png";
        /// <summary>
        /// Looked up through ImageManager in ultraGrid1_InitializeRow and shown on cells of columns
        /// whose DataType is SchemaFieldType; typeListIcon does the same for ListFieldType.
        /// </summary>
        private const string typeSchemaIcon = "type_schema.png";

        #region Control declarations

        private System.Windows.Forms.Label label;
        private System.Windows.Forms.Button viewHorizontalButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button importButton;
        /// <summary>
        /// Several methods cast DataSource to DataSet with as; Initialize, importButton_Click and
        /// SetBandCaption skip their work when it is not one.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenu1;
        private System.Windows.Forms.ToolStripMenuItem cutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Created on the first import and given the model's MaxRows at that moment; later imports
        /// reuse the same instance with that value.
        /// </summary>
        private ImportDataHelper importDataHelper;
        private TableLayoutPanel tableLayoutPanel2;
        #endregion

        /// <summary>
        /// Required fields.
        /// </summary>
        private FieldCollection requiredFields;

        /// <summary>
        /// The mediator.
        /// </summary>
        private IEventMediator mediator;

        /// <summary>
        /// A flag to keep track of whether the schema has been modified.
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// The dataflow node that was selected.
        /// </summary>
        private IDataflowNode dataflowNode;

        /// <summary>
        /// Model object.
        /// </summary>
        private DataflowInterfaceInspectionModel model;

        /// <summary>
        /// Used to keep track of whether user is adding a new row or activating a new cell.
        /// </summary>
        private bool addingNewRow;

        #endregion


        #region Properties

        /// <summary>
        /// Event mediator.
        /// </summary>
        public IEventMediator EventMediator
        {
            get
            {
                return this.mediator;
            }

            set
            {
                // With no mediator, SetDirtyFlag does nothing, so edits never set isDirty or raise
                // a change event.
                this.mediator = value;
            }
        }

        /// <summary>
        /// Dirty flag.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                // Setting the flag from outside fires no event; it only decides whether the next
                // edit raises InspectionInputChangedEvent.
                this.isDirty = value;
            }
        }

        /// <summary>
        /// The selected dataflow node the user is editing.
        /// </summary>
        public IDataflowNode DataflowNode
        {
            get
            {
                return this.dataflowNode;
            }

            set
            {
                // Sent with every InspectionInputChangedEvent to identify the node whose input
                // changed.
                this.dataflowNode = value;
            }
        }

        /// <summary>
        /// Gets the grid's data source.
        /// </summary>
        public Object GridDataSource
        {
            get
            {
                // Returns the bound object itself, so callers see the grid's live data rather than
                // a copy.
                return this.ultraGrid1.DataSource;
            }
        }
        #endregion
        #region Constructor and Dispose

        /// <summary>
        /// Default contructor.
        /// </summary>
        public DataflowInterfaceInspectionInputControl()
        {
            InitializeComponent();

            // RestoreDirectory puts the process working directory back after the dialog closes;
            // the empty FileName replaces the name that InitializeComponent assigns to the dialog.
            this.openFileDialog1.RestoreDirectory = true;
            this.openFileDialog1.Title = Resources.OpenFileDialogTitle;
            this.openFileDialog1.DefaultExt = "csv";
            this.openFileDialog1.Filter = Resources.FilterDataFiles;
            this.openFileDialog1.FileName = String.Empty;

            // The model is created here, so every method can rely on it; it supplies InputDataSet,
            // MaxRows, IndexKey, DefaultTable and the running Index used by the handlers below.
            this.model = new DataflowInterfaceInspectionModel();
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Sets up the UltraGrid's columns using the Field Collection, which contains the field headers that will
        /// be passed to the next dataflow.
        /// </summary>
        /// <param name="fields">Field collection from the schema object.</param>
        /// <param name="allFields">All Field collection from the schema object.</param>
        /// <param name="fieldsModified">T indicates that fields are modified.</param>
        public void SetInputGridSchema(FieldCollection fields, FieldCollection allFields, bool fieldsModified)
        {
            // Painting stays suspended until EndUpdate at the end, so rebinding, column setup and
            // the blank row appear in a single redraw.
            this.ultraGrid1.BeginUpdate();
            // Kept for SaveChanges and imports, which need the field set the current grid was
            // built from.
            this.requiredFields = fields;

            DataSet inputData = this.ultraGrid1.DataSource as DataSet;

            // The model gets the current grid DataSet by reference and may replace it.
            // DataSet.Copy then gives the grid its own tables and rows, so grid edits do not touch
            // inputData itself.
            this.model.SetInputGridSchema(ref inputData, fields, allFields, fieldsModified);
            this.ultraGrid1.DataSource = inputData.Copy();

            // Binding has just rebuilt the bands, so column behaviour, hidden index columns and
            // band captions are applied again to every band of the new layout.
            FieldValueHelper.SetupColumnBehavior(this.ultraGrid1.DisplayLayout.Bands);

            HideInternalColumns();
            SetBandCaption();

            // If there are no data records, add a blank record to accept data entry.
            if (this.ultraGrid1.Rows.Count == 0)
            {
                // AddNew gives an empty root table one row to type into. It goes through
                // BeforeRowInsert and AfterRowInsert like any other new row, so it also receives
                // the next model Index.
                this.ultraGrid1.DisplayLayout.Bands[0].AddNew();
            }

            // User is not allow to import data nor add extra bands.
            EnableButtons(inputData.Tables.Count > 1);

            this.ultraGrid1.EndUpdate();
        }

        /// <summary>
        /// Copy transient data to source data.
        /// </summary>
        public void SaveChanges()
        {
            DataSet gridData = this.ultraGrid1.DataSource as DataSet;

            // The grid's live DataSet goes to the model together with requiredFields from the last
            // SetInputGridSchema call.
            this.model.SaveChanges(gridData, requiredFields);
            // Clearing the flag lets the next edit fire InspectionInputChangedEvent again through
            // SetDirtyFlag.
            this.isDirty = false;
        }

        /// <summary>
        /// Reset the data to a clean state.
        /// </summary>
        public void Initialize()
        {
            // When dataflow is provisioned, there will be no schema and
            // therefore no Fields, we need to catch this situation so that we don't
            // overwrite the standard empty dataset table with this invalid one.
            if (this.model.InputDataSet != null)
            {
                // Clear the previous grid table.
                DataSet dataSet = this.ultraGrid1.DataSource as DataSet;
                if (dataSet != null)
                {
                    // The old grid DataSet is emptied before the grid is bound to a fresh copy of
                    // the model's InputDataSet.
                    dataSet.Clear();
                }

                this.ultraGrid1.DataSource = this.model.CopyInputDataSet();
                // A fresh copy from the model counts as the clean state, so the next edit raises a
                // change event again.
                this.isDirty = false;
            }
        }

        /// <summary>
        /// Returns Input Data Map (cloned).
        /// </summary>
        public DataMap[] GetInputData()
        {
            // Reads from the model only; the grid's current DataSource is not consulted here.
            return this.model.GetInputData();
        }

        /// <summary>
        /// Adds data to the grid.
        /// </summary>
        /// <param name="inputData">Data to be added</param>
        public void SetInputData(DataMap[] inputData)
        {
            // The grid is bound directly to the DataSet the model returns. Unlike
            // SetInputGridSchema, no copy is made, no columns are hidden and no captions are set
            // here, and isDirty is left unchanged.
            this.ultraGrid1.DataSource = this.model.SetInputData(inputData);
        }

        /// <summary>
        /// Focus on the grid.
        /// </summary>
        public void SetFocus()
        {
            this.ultraGrid1.Focus();
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Whether to allow import or show nested data.
        /// </summary>
        /// <param name="hasHerarchicalData">True if the grid has nested data</param>
        private void EnableButtons(bool hasHerarchicalData)
        {
            // Import and card view both work on band 0 only, and both are turned off when the
            // DataSet holds more than one table.
            this.importButton.Enabled = !hasHerarchicalData;
            this.viewHorizontalButton.Enabled = !hasHerarchicalData;
        }

        /// <summary>
        /// Imports data from a text file into the Grid.
        /// </summary>
        private void importButton_Click(object sender, EventArgs e)
        {
            // Nothing happens when the dialog is cancelled or returns an empty file name.
            if (this.openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                string fileName = "";
                fileName = this.openFileDialog1.FileName;

                if (fileName.Length > 0)
                {
                    this.Cursor = Cursors.WaitCursor;
                    if (this.importDataHelper == null)
                    {
                        this.importDataHelper = new ImportDataHelper();
                        this.importDataHelper.MaxRows = this.model.MaxRows;
                    }
                    DataSet gridData = this.ultraGrid1.DataSource as DataSet;

                    if (gridData != null)
                    {
                        // The helper receives the bound DataSet itself, together with
                        // requiredFields and the path. The same object is then assigned again as
                        // DataSource so that the grid rebinds to its current contents.
                        importDataHelper.CreateInputDataTable(gridData, this.requiredFields, fileName);
                        Object previousDataSource = this.ultraGrid1.DataSource;

                        try
                        {
                            // If rebinding throws, the earlier source (the same DataSet object) is
                            // assigned again and the exception goes no further; the dirty flag is
                            // still set afterwards.
                            this.ultraGrid1.DataSource = gridData;
                        }
                        catch (Exception)
                        {
                            // Restore the data source.
                            this.ultraGrid1.DataSource = previousDataSource;
                        }

                        SetDirtyFlag();
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Changes the Card View for the view button.
        /// </summary>
        private void viewHorizontalButton_Click(object sender, EventArgs e)
        {
            // Only band 0 switches between card and row layout; the button text swaps between two
            // resource strings to match the new state.
            UltraGridBand band = this.ultraGrid1.DisplayLayout.Bands[0];
            if (band.CardView)
            {
                band.CardView = false;
                this.viewHorizontalButton.Text = Resources.ViewHorizontalString;
            }
            else
            {
                band.CardView = true;
                this.viewHorizontalButton.Text = Resources.ViewVerticalString;
            }
        }

        /// <summary>
        /// Handles deleting selected rows.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args.</param>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            // Selected rows are deleted first. Failing that, the active row is selected and
            // deleted; with neither, a warning is shown. Both deleting paths pass through
            // ultraGrid1_BeforeRowsDeleted for confirmation.
            if (this.ultraGrid1.Selected.Rows.Count > 0)
            {
                this.ultraGrid1.DeleteSelectedRows();
            }
            else if (this.ultraGrid1.ActiveRow != null)
            {
                this.ultraGrid1.ActiveRow.Selected = true;
                this.ultraGrid1.DeleteSelectedRows();
            }
            else
            {
                MessageBox.Show(Resources.NoRecordToDeleteMsg, Resources.DeleteWarningTitle,
                    Elvizo.ESD.CM.MessageButtons.OK, Elvizo.ESD.CM.MessageIcon.Warning); 
            }

        }

        /// <summary>
        /// Handles rows being removed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args.</param>
        private void ultraGrid1_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // The grid's own prompt is turned off so only this confirmation appears; the number of
            // rows is formatted into its text, for example 3 when three rows are selected.
            e.DisplayPromptMsg = false;
            string messageText = string.Format(Resources.ConfirmDeleteMsg, e.Rows.Length);

            // Only a No answer cancels; any other result lets the deletion go ahead.
            if (MessageBox.Show(messageText, Resources.DeleteWarningTitle,
                    Elvizo.ESD.CM.MessageButtons.YesNoWithWarningIcon, Elvizo.ESD.CM.MessageIcon.Question)
                    == Elvizo.ESD.CM.MessageResult.No)
            {
                // Cancel the deletion.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles context menu selections.
        /// </summary>
        /// <param name="sender">Contains a reference to the control/object that raised the event.</param>
        /// <param name="e">Contains the event data.</param>
        private void contextMenu1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.cutMenuItem)
            {
                // Cut and Copy map straight onto the grid's multi-cell actions enabled in
                // InitializeComponent.
                this.ultraGrid1.PerformAction(UltraGridAction.CutCells); 
            }
            else if (e.ClickedItem == this.copyMenuItem)
            {
                this.ultraGrid1.PerformAction(UltraGridAction.CopyCells);
            }
            else if (e.ClickedItem == this.pasteMenuItem)
            {
                // ProcessData runs first to add the rows the clipboard lines need and to activate
                // the target cell; PasteCells then pastes from that cell.
                ProcessData();
                this.ultraGrid1.PerformAction(UltraGridAction.PasteCells);
            }
            else if (e.ClickedItem == this.selectAllMenuItem)
            {
                SeleteAllRows();
            }
        }

        /// <summary>
        /// Select all rows.
        /// </summary>
        private void SeleteAllRows()
        {
            // Only rows returned by the data-row enumerator are selected, and focus then returns
            // to the grid so the selection can be acted on.
            foreach (UltraGridRow row in this.ultraGrid1.Rows.GetRowEnumerator(GridRowType.DataRow, null, null))
            {
                row.Selected = true;
            }
            SetFocus();
        }

        /// <summary>
        /// Handles the ultragrid's key down event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args.</param>
        private void ultraGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must equal Ctrl+V exactly, so Ctrl+Shift+V does not match. The update block
            // hides the rows ProcessData adds until it finishes.
            if (e.KeyData == (Keys.V | Keys.Control))
            {
                this.ultraGrid1.BeginUpdate();
                ProcessData();
                this.ultraGrid1.EndUpdate();
            }
        }

        /// <summary>
        /// Process the clipboard data.
        /// </summary>
        private void ProcessData()
        {
            string[] rows = ProcessClipboardData();
            if (rows == null || rows.Length == 0)
            {
                return;
            }
            UltraGridRow activeRow = this.ultraGrid1.ActiveRow;
            // parentIndex is -1 for a root row or when no row is active. With no active row, rows
            // are prepared from row 0 of band 0.
            int parentIndex = (activeRow != null && activeRow.ParentRow != null) ? activeRow.ParentRow.Index : -1;
            int activeRowIndex = (activeRow != null) ? activeRow.Index : 0;
            UltraGridBand band = (activeRow != null) ? activeRow.Band : this.ultraGrid1.DisplayLayout.Bands[0];
            int count = 0;
            // count is the number of data rows in the band whose parent matches parentIndex. Rows
            // without a parent always count, so for band 0 it is the band's total.
            foreach (UltraGridRow row in band.GetRowEnumerator(GridRowType.DataRow))
            {
                if ((row.ParentRow == null) || (row.ParentRow.Index == parentIndex))
                {
                    count++;
                }
            }
            // Example: with 5 rows, active row 3 and 4 pasted lines, Abs(3-5) is 2 and 4 > 2, so
            // 4+1-2 = 3 rows are added. The check is 3+5 = 8 against MaxRows+1, so a MaxRows of 6
            // refuses the paste.
            if (rows.Length > Math.Abs(activeRowIndex - count))
            {
                int numberOfNewRows = rows.Length + 1 - Math.Abs(activeRowIndex - count);
                if ((numberOfNewRows + count) > (this.model.MaxRows + 1))
                {
                    MessageBox.Show(Resources.MaxRowsWarningMsg, Resources.InspectionInputTitle, Elvizo.ESD.CM.MessageButtons.OK,
                                        Elvizo.ESD.CM.MessageIcon.Information);
                    // The clipboard is emptied so the PasteCells that follows the menu path has
                    // nothing to paste.
                    Clipboard.Clear();
                    return;
                }
                for (int i = 0; i < numberOfNewRows; i++)
                {
                    // Each AddNew raises the row-insert events, so BeforeRowInsert can still
                    // cancel a row and AfterRowInsert assigns its index.
                    band.AddNew();
                }
            }
            UltraGridCell ultraGridCell = this.ultraGrid1.ActiveCell;
            // With no active cell, the first visible column of the active column scroll region is
            // used.
            int columnIndex = (ultraGridCell != null) ? ultraGridCell.Column.Index : this.ultraGrid1.ActiveColScrollRegion.VisibleHeaders[0].Header.Column.Index;
            foreach (UltraGridRow row in band.GetRowEnumerator(GridRowType.DataRow))
            {
                // The cell at activeRowIndex under the same parent in the chosen column is
                // activated so the paste starts there; the loop stops at the first match.
                if (row.Index == activeRowIndex)
                {
                    if ((row.ParentRow == null) || (row.ParentRow.Index == parentIndex))
                    {
                        row.Cells[columnIndex].Activate();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Extracts clipboard data.
        /// </summary>
        private string[] ProcessClipboardData()
        {
            string[] rows = null;
            // Returns null when the clipboard holds no data object, no Unicode text or an empty
            // string.
            IDataObject data = Clipboard.GetDataObject() as DataObject;
            if (data == null)
            {
                return rows;
            }
            if (!data.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return rows;
            }
            string clipboardData = (string)data.GetData(DataFormats.UnicodeText, true);
            if (string.IsNullOrEmpty(clipboardData) || (clipboardData.Length <= 0))
            {
                return rows;
            }
            // Line feeds are removed, one trailing carriage return is dropped, and the text is
            // split on carriage returns. Example: "a\tb\r\nc\td\r\n" becomes "a\tb\rc\td\r", then
            // "a\tb\rc\td", giving two rows. Text that uses line feeds alone ends up as one row.
            clipboardData = clipboardData.Replace("\n", "");
            if (clipboardData.EndsWith("\r"))
            {
                clipboardData = clipboardData.Substring(0, clipboardData.LastIndexOf("\r"));
            }
            rows = clipboardData.Split("\r".ToCharArray());
            return rows;
        }

        /// <summary>
        /// Event handler to mark the schema as modified when the cell is updated.
        /// </summary>
        private void ultraGrid1_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Every committed cell edit goes through SetDirtyFlag, but only the first one after a
            // clean state has any effect.
            SetDirtyFlag();
        }

        /// <summary>
        /// Sets the dirty flag.
        /// </summary>
        private void SetDirtyFlag()
        {
            // The event fires only on the change from clean to dirty, and only when a mediator is
            // set. Without one, isDirty stays false.
            if (mediator != null && !this.isDirty)
            {
                this.isDirty = true;
                mediator.FireEvent(new InspectionInputChangedEvent(dataflowNode));
            }
        }

        /// <summary>
        /// Event handler to confirm before adding a new row to a child grid.
        /// </summary>
        private void ultraGrid1_BeforeRowInsert(object sender, BeforeRowInsertEventArgs e)
        {
            // ultraGrid1.Rows holds the root rows, so the limit is measured on root rows even for
            // inserts into a child band. For example, with MaxRows 100 and 100 root rows any
            // insert is refused. The checks below still run after a cancel.
            if (this.ultraGrid1.Rows.Count >= this.model.MaxRows)
            {
                MessageBox.Show(Resources.MaxRowsWarningMsg, Resources.InspectionInputTitle, Elvizo.ESD.CM.MessageButtons.OK,
                                    Elvizo.ESD.CM.MessageIcon.Information);
                e.Cancel = true;
            }

            if (e.ParentRow != null)
            {
                // A child band whose caption names a parent column of type SchemaFieldType may
                // hold one row per parent. Once that row exists, further inserts are cancelled.
                ColumnsCollection columns = e.ParentRow.Band.Columns;
                string key = e.Band.Header.Caption;

                if (e.ParentRow.ChildBands[e.Band.Key].Rows.Count >= 1)
                {
                    if (columns.Exists(key))
                    {
                        if (columns[key].DataType == typeof(SchemaFieldType))
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler to sync the index of the parent and child tables after a row has been inserted.
        /// </summary>
        private void ultraGrid1_AfterRowInsert(object sender, RowEventArgs e)
        {
            UltraGridRow row = e.Row;
            string indexKey = this.model.IndexKey;

            // If the new row is a parent, then update the index column.
            if (row.Band.Key.Equals(this.model.DefaultTable))
            {
                // Root rows, whose band key equals DefaultTable, take the model's running Index
                // after it is incremented; an Index of 4 gives the new row 5.
                int currentIndex = ++this.model.Index;

                if (row.Cells.Exists(indexKey))
                {
                    row.Cells[indexKey].Value = currentIndex;
                }
            }
            // Otherwise sync up the parent and child rows.
            else
            {
                CellsCollection cells = row.ParentRow.Cells;

                // In a child row, every column whose key starts with IndexKey copies the parent's
                // value when the parent has the same key, which links the child to that parent.
                // Prefixed columns the parent lacks get the child's own row index.
                foreach (UltraGridCell cell in row.Cells)
                {
                    // Check to see if this is a key field.
                    string key = cell.Column.Key;
                    if (key.Length >= indexKey.Length && indexKey.Equals(key.Substring(0, indexKey.Length)))
                    {
                        // See if the cell name is defined in its parent.
                        if (cells.Exists(key))
                        {
                            cell.Value = cells[key].Value;
                        }
                        // Sync with the parent cell (eg. row index).
                        else
                        {
                            cell.Value = row.Index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler to process the list and schema fields.
        /// </summary>
        private void ultraGrid1_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // List and schema columns are set to NoEdit and each of their cells gets a type icon;
            // other columns are left unchanged.
            foreach (UltraGridCell cell in e.Row.Cells)
            {
                System.Drawing.Image image = null;
                Type dataType = cell.Column.DataType;

                if (dataType == typeof(ListFieldType))
                {
                    cell.Column.CellActivation = Activation.NoEdit;
                    image = ImageManager.GetImage(typeListIcon);
                }
                else if (dataType == typeof(SchemaFieldType))
                {
                    cell.Column.CellActivation = Activation.NoEdit;
                    image = ImageManager.GetImage(typeSchemaIcon);
                }

                if (image != null)
                {
                    SetImage(cell, cell.Column.Key, image);
                }
            }
        }

        /// <summary>
        /// Sets a cell's image.
        /// </summary>
        /// <param name="aCell">Cell to changes.</param>
        /// <param name="columnName">Column display name.</param>
        /// <param name="image">Image to display.</param>
        private void SetImage(UltraGridCell aCell, String columnName, System.Drawing.Image image)
        {
            // The image is applied only when the cell's column key equals columnName under the
            // culture-aware CompareTo; the caller passes the cell's own key.
            if (aCell.Column.Key.CompareTo(columnName) == 0)
            {
                aCell.Appearance.Image = image;
            }
        }

        /// <summary>
        /// Handles row selections.
        /// </summary>
        private void ultraGrid1_AfterCellActivate(object sender, EventArgs e)
        {
            // Ignore reentrant call.
            if (this.addingNewRow)
            {
                // The AddNew and Activate calls below raise AfterCellActivate again; this flag
                // makes that nested call return at once.
                return;
            }
            UltraGridCell activeCell = this.ultraGrid1.ActiveCell;
            Type dataType = activeCell.Column.DataType;

            // If current cell doesn't have SchemaFieldType or ListFieldType, return.
            if (dataType != typeof(ListFieldType)
                && dataType != typeof(SchemaFieldType))
            {
                return;
            }

            // Activating a list or schema cell on the template add-row first commits a real row
            // and then activates the cell again, with the flag blocking the nested handling.
            if (activeCell.Row.IsAddRow)
            {
                this.addingNewRow = true;
                activeCell.Band.AddNew();
                activeCell.Activate();
                this.addingNewRow = false;
            }

            // Edit mode is left whenever a list or schema cell is activated, not only on the add
            // row.
            this.ultraGrid1.PerformAction(UltraGridAction.ExitEditMode);
        }

        /// <summary>
        /// Initializes the layout of the ultragrid.
        /// </summary>
        private void ultraGrid1_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Replaces the designer's SortMulti setting, so clicking a header selects rather than
            // sorts.
            e.Layout.Override.HeaderClickAction = HeaderClickAction.Select;
        }

        /// <summary>
        /// Hides the internal columns like Index, ParentIndex.
        /// </summary>
        private void HideInternalColumns()
        {
            // In every band, each column whose key begins with IndexKey, including IndexKey
            // itself, is hidden. The prefix test is an ordinal, case-sensitive Equals on the
            // leading characters.
            foreach (UltraGridBand band in this.ultraGrid1.DisplayLayout.Bands)
            {
                ColumnsCollection columns = band.Columns;
                string indexKey = this.model.IndexKey;

                foreach (UltraGridColumn column in columns)
                {
                    string key = column.Key;
                    if (key.Length >= indexKey.Length && indexKey.Equals(key.Substring(0, indexKey.Length)))
                    {
                        HideColumn(column);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the band's caption text. The caption is the name of the child table associated with the band, but
        /// since it's stored as two strings separated by "-", which also points to the parent table, we must chop the
        /// string to the preceding "-" sign to get the correct display name.
        /// </summary>
        private void SetBandCaption()
        {
            // Band 0 shows no header. Other bands take their caption from the table at the same
            // index, and only when the band and table counts match.
            BandsCollection bands = this.ultraGrid1.DisplayLayout.Bands;

            foreach (UltraGridBand band in bands)
            {
                if (band.Index == 0)
                {
                    band.HeaderVisible = false;
                }
                else
                {
                    band.HeaderVisible = true;
                    band.Header.Appearance.TextHAlign = HAlign.Center;

                    DataSet gridData = this.ultraGrid1.DataSource as DataSet;
                    if (gridData != null && bands.Count == gridData.Tables.Count)
                    {
                        string displayText = gridData.Tables[band.Index].TableName;
                        // Example: "A-B-SchemaList" loses its suffix to become "A-B", and the text
                        // after the last '-' gives "B". A name with no '-', or with '-' only at
                        // position 0, is kept whole.
                        if (displayText.EndsWith("-SchemaList"))
                        {
                            displayText = displayText.Substring(0,
                                displayText.LastIndexOf("-SchemaList"));
                        }
                        else if (displayText.EndsWith("-SimpleList"))
                        {
                            displayText = displayText.Substring(0,
                                displayText.LastIndexOf("-SimpleList"));
                        }
                        int pos = displayText.LastIndexOfAny(new char[] { '-' });
                        string caption = (pos > 0) ? displayText.Substring(pos + 1) : displayText;

                        band.Header.Caption = caption;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the column and excludes the column chooser.
        /// </summary>
        private void HideColumn(UltraGridColumn column)
        {
            // The column also stays out of the column chooser and remains hidden during grouping,
            // so users cannot bring index columns back into view.
            column.Hidden = true;
            column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            column.HiddenWhenGroupBy = DefaultableBoolean.True;
        }

        /// <summary>
        /// Disposes the designer container, which owns components created with it such as
        /// contextMenu1, before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowInterfaceInspectionInputControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.label = new System.Windows.Forms.Label();
            this.importButton = new System.Windows.Forms.Button();
            this.viewHorizontalButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.contextMenu1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
            this.contextMenu1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.tableLayoutPanel2.SetColumnSpan(this.label, 2);
            this.label.MinimumSize = new System.Drawing.Size(0, 21);
            this.label.Name = "label";
            // 
            // importButton
            // 
            resources.ApplyResources(this.importButton, "importButton");
            this.importButton.MinimumSize = new System.Drawing.Size(94, 23);
            this.importButton.Name = "importButton";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // viewHorizontalButton
            // 
            resources.ApplyResources(this.viewHorizontalButton, "viewHorizontalButton");
            this.viewHorizontalButton.MinimumSize = new System.Drawing.Size(94, 23);
            this.viewHorizontalButton.Name = "viewHorizontalButton";
            this.viewHorizontalButton.UseVisualStyleBackColor = true;
            this.viewHorizontalButton.Click += new System.EventHandler(this.viewHorizontalButton_Click);
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.MinimumSize = new System.Drawing.Size(94, 23);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // ultraGrid1
            // 
            this.ultraGrid1.AllowDrop = true;
            this.ultraGrid1.ContextMenuStrip = this.contextMenu1;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Appearance = appearance1;
            ultraGridBand1.CardSettings.LabelWidth = 120;
            ultraGridBand1.CardSettings.MaxCardAreaRows = 1;
            ultraGridBand1.CardSettings.Width = 140;
            this.ultraGrid1.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGrid1.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ultraGrid1.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ultraGrid1.DisplayLayout.MaxColScrollRegions = 1;
            this.ultraGrid1.DisplayLayout.MaxRowScrollRegions = 1;
            this.ultraGrid1.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            this.ultraGrid1.DisplayLayout.Override.AllowMultiCellOperations = ((Infragistics.Win.UltraWinGrid.AllowMultiCellOperation)((Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.Copy | Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.Cut)
            | Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.Paste));
            this.ultraGrid1.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ultraGrid1.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            appearance6.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.CellAppearance = appearance6;
            this.ultraGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            this.ultraGrid1.DisplayLayout.Override.CellPadding = 0;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.GroupByRowAppearance = appearance7;
            this.ultraGrid1.DisplayLayout.Override.GroupByRowInitialExpansionState = Infragistics.Win.UltraWinGrid.GroupByRowInitialExpansionState.Expanded;
            resources.ApplyResources(appearance8, "appearance8");
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            appearance8.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.HeaderAppearance = appearance8;
            this.ultraGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ultraGrid1.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
            resources.ApplyResources(appearance9, "appearance9");
            appearance9.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.RowAppearance = appearance9;
            this.ultraGrid1.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.ultraGrid1.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGrid1.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ultraGrid1.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
            resources.ApplyResources(appearance10, "appearance10");
            appearance10.ForceApplyResources = "FontData|";
            this.ultraGrid1.DisplayLayout.Override.TemplateAddRowAppearance = appearance10;
            this.ultraGrid1.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGrid1.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.ultraGrid1, "ultraGrid1");
            this.ultraGrid1.Name = "ultraGrid1";
            this.tableLayoutPanel2.SetRowSpan(this.ultraGrid1, 3);
            this.ultraGrid1.AfterCellActivate += new System.EventHandler(this.ultraGrid1_AfterCellActivate);
            this.ultraGrid1.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGrid1_AfterCellUpdate);
            this.ultraGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGrid1_InitializeLayout);
            this.ultraGrid1.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ultraGrid1_InitializeRow);
            this.ultraGrid1.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowInsert);
            this.ultraGrid1.BeforeRowInsert += new Infragistics.Win.UltraWinGrid.BeforeRowInsertEventHandler(this.ultraGrid1_BeforeRowInsert);
            this.ultraGrid1.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.ultraGrid1_BeforeRowsDeleted);
            this.ultraGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGrid1_KeyDown);
            // 
            // contextMenu1
            // 
            this.contextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.toolStripSeparator2,
            this.selectAllMenuItem});
            this.contextMenu1.Name = "contextMenu1";
            resources.ApplyResources(this.contextMenu1, "contextMenu1");
            this.contextMenu1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenu1_ItemClicked);
            // 
            // cutMenuItem
            // 
            this.cutMenuItem.Name = "cutMenuItem";
            resources.ApplyResources(this.cutMenuItem, "cutMenuItem");
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            resources.ApplyResources(this.copyMenuItem, "copyMenuItem");
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Name = "pasteMenuItem";
            resources.ApplyResources(this.pasteMenuItem, "pasteMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Name = "selectAllMenuItem";
            resources.ApplyResources(this.selectAllMenuItem, "selectAllMenuItem");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.viewHorizontalButton, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.importButton, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.deleteButton, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.ultraGrid1, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // DataflowInterfaceInspectionInputControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MinimumSize = new System.Drawing.Size(590, 384);
            this.Name = "DataflowInterfaceInspectionInputControl";
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
            this.contextMenu1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}

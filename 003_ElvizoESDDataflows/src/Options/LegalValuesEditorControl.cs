/*
 * Lets a user edit a list of value/label pairs in a grid and writes the result back into the
 * LegalValueCollection it was given. The constructor copies the collection into an in-memory data
 * source, binds the grid to it, then applies the edit mode, which can lock the Value column and
 * remove the add row. Edits stay in the data source until Save rebuilds the collection from the
 * rows. ValidateLegalValues is a separate check for repeated values, and row deletions are
 * confirmed through the control's own prompt.
 */
namespace Elvizo.ESD.Dataflows.Options
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    using Elvizo.ESD.Controls;
    using Elvizo.ESD.SAL.DataTypes;

    using CM = Elvizo.ESD.CM;
    using Infragistics.Win;
    using InfraUltraGrid = Infragistics.Win.UltraWinGrid;
    using SAL = Elvizo.ESD.SAL;
    using Elvizo.ESD.CM;
    using Infragistics.Win.UltraWinDataSource;

    /// <summary>
    /// User control for the Legal Values editor.
    /// </summary>
    public class LegalValuesEditorControl : Elvizo.ESD.Controls.UserControl, IOptionControl
    {
        #region private variables
        /// <summary>
        /// Band key shared by the grid layout band and the data source band, so the designed column
        /// layout applies to the bound rows.
        /// </summary>
        private const string LEGAL_VALUES = "LegalValues";
        private readonly string TITLE = DataflowOptions.EditorLegalValue;
        /// <summary>
        /// VALUE and LABEL are used as column keys when reading and writing data source rows, so
        /// they must match the keys of the data source columns created in InitializeComponent.
        /// </summary>
        private readonly string VALUE = DataflowOptions.EditorValue;
        private readonly string LABEL = DataflowOptions.EditorLabel;

        private Elvizo.ESD.Controls.Grid legalValuesGrid;
        private UltraDataSource legalValuesDataSource;
        private Elvizo.ESD.Controls.Label label1;
        private TableLayoutPanel tableLayoutPanel1;
        private EditMode editMode;
        /// <summary>
        /// The collection being edited; Save clears and refills this same instance rather than
        /// creating a new one.
        /// </summary>
        internal LegalValueCollection legalValues;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="LegalValues">Legal Values to edit</param>
        /// <param name="editMode">Edit mode</param>
        public LegalValuesEditorControl(LegalValueCollection LegalValues, EditMode editMode)
        {
            this.InitializeComponent();


            // LoadGridDataSource reads both fields, so they are set first, and it runs before the
            // grid is bound to the data source.
            this.legalValues = LegalValues;
            this.editMode = editMode;
            this.LoadGridDataSource();
            this.legalValuesGrid.DataSource = this.legalValuesDataSource;
            // Applied after binding; in EditOnly it overrides the fixed add row set in
            // InitializeComponent.
            this.SetGridProperties();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Elvizo.ESD.Dataflows.Options.LegalValuesEditorControl));
            Infragistics.Win.Appearance Appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand legalValuesBand = new Infragistics.Win.UltraWinGrid.UltraGridBand(LEGAL_VALUES, -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn valueCol = new Infragistics.Win.UltraWinGrid.UltraGridColumn("value");
            Infragistics.Win.UltraWinGrid.UltraGridColumn labelCol = new Infragistics.Win.UltraWinGrid.UltraGridColumn("label");
            Infragistics.Win.Appearance Appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance Appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance Appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance Appearance5 = new Infragistics.Win.Appearance();
            UltraDataColumn ultraDataColumn1 = new UltraDataColumn("Value");
            UltraDataColumn ultraDataColumn2 = new UltraDataColumn("Label");
            this.legalValuesGrid = new Elvizo.ESD.Controls.Grid();
            this.legalValuesDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.label1 = new Elvizo.ESD.Controls.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.legalValuesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.legalValuesDataSource)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            //
            // legalValuesGrid
            //
            this.legalValuesGrid.AllowDrop = true;
            resources.ApplyResources(this.legalValuesGrid, "legalValuesGrid");
            this.legalValuesGrid.Cursor = System.Windows.Forms.Cursors.Default;
            Appearance6.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(Appearance6.FontData, "appearance1.FontData");
            resources.ApplyResources(Appearance6, "appearance1");
            Appearance6.ForceApplyResources = "FontData|";
            this.legalValuesGrid.DisplayLayout.Appearance = Appearance6;
            this.legalValuesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            valueCol.Header.Caption = resources.GetString("resource.Caption");
            valueCol.Header.VisiblePosition = 0;
            valueCol.Width = 127;
            labelCol.Header.Caption = resources.GetString("resource.Caption1");
            labelCol.Header.VisiblePosition = 1;
            labelCol.Width = 341;
            legalValuesBand.Columns.AddRange(new object[] {
            valueCol,
            labelCol});
            this.legalValuesGrid.DisplayLayout.BandsSerializer.Add(legalValuesBand);
            resources.ApplyResources(Appearance7.FontData, "appearance2.FontData");
            resources.ApplyResources(Appearance7, "appearance2");
            Appearance7.ForceApplyResources = "FontData|";
            this.legalValuesGrid.DisplayLayout.CaptionAppearance = Appearance7;
            Appearance8.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(Appearance8.FontData, "appearance3.FontData");
            resources.ApplyResources(Appearance8, "appearance3");
            Appearance8.ForceApplyResources = "FontData|";
            this.legalValuesGrid.DisplayLayout.Override.AddRowCellAppearance = Appearance8;
            this.legalValuesGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
            Appearance9.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(Appearance9.FontData, "appearance4.FontData");
            resources.ApplyResources(Appearance9, "appearance4");
            Appearance9.ForceApplyResources = "FontData|";
            this.legalValuesGrid.DisplayLayout.Override.CellAppearance = Appearance9;
            this.legalValuesGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            Appearance5.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(Appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(Appearance5, "appearance5");
            Appearance5.ForceApplyResources = "FontData|";
            this.legalValuesGrid.DisplayLayout.Override.TemplateAddRowCellAppearance = Appearance5;
            this.legalValuesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.legalValuesGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControlOnLastCell;
            this.legalValuesGrid.Name = "legalValuesGrid";
            this.legalValuesGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.legalValuesGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.legalValuesGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.legalValuesGrid_BeforeRowsDeleted);
            // 
            // legalValuesDataSource
            // 
            this.legalValuesDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2});
            this.legalValuesDataSource.Band.Key = LEGAL_VALUES;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.legalValuesGrid, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LegalValuesEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(525, 335);
            this.Name = "LegalValuesEditorControl";

            ((System.ComponentModel.ISupportInitialize)(this.legalValuesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.legalValuesDataSource)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Instructs the control to commit its data to the LegalValues structure
        /// </summary>
        /// <returns>Success/failure if save was successful</returns>
        public bool Save()
        {

            // The previous contents are discarded first, so the collection ends up holding the
            // current rows in row order. Rows with an empty Value are dropped, labels are kept
            // even when empty, and no duplicate check is made here. Example: rows (A, x), ('', y),
            // (B, '') give two items, A/x and B/''. The method always returns true.
            this.legalValues.Clear();

            foreach (UltraDataRow dataRow in this.legalValuesDataSource.Rows)
            {
                LegalValue newValue;

                if (dataRow[VALUE].ToString().Length > 0)
                {
                    newValue = new LegalValue();
                    newValue.value = dataRow[VALUE].ToString();
                    newValue.label = dataRow[LABEL].ToString();
                    this.legalValues.Add(newValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first non-empty value that occurs more than once, activates that row, opens
        /// its first cell for editing, shows a warning and returns false; returns true when nothing
        /// repeats, including for an empty grid. Example: values A, B, A fail at row 0, where A
        /// counts 2.
        /// </summary>
        public bool ValidateLegalValues()
        {
            bool retval = true;
            foreach (UltraDataRow dataRow in this.legalValuesDataSource.Rows)
            {
                if (dataRow[VALUE].ToString().Length > 0)
                {
                    // The count includes the row itself, so only a result above one means a
                    // repeat.
                    if (this.CountDuplicateValues(dataRow[VALUE].ToString()) > 1)
                    {
                        retval = false;
                        // The grid row is picked by the data source row's index, so this relies on
                        // both lists being in the same order.
                        this.legalValuesGrid.ActiveRow = this.legalValuesGrid.Rows[dataRow.Index];                        
                        this.legalValuesGrid.ActiveCell = this.legalValuesGrid.ActiveRow.Cells[0];
                        this.legalValuesGrid.PerformAction(InfraUltraGrid.UltraGridAction.EnterEditMode, false, false);
                        CM.MessageBox.Show(DataflowOptions.DuplicateLegalValueMsg, TITLE, MessageButtons.OK, MessageIcon.Warning);
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Counts rows whose Value text equals the argument using C# string equality, which is
        /// case-sensitive, so 'a' and 'A' are different values; an empty argument counts the rows
        /// with an empty Value.
        /// </summary>
        public int CountDuplicateValues(string value)
        {
            int count = 0;
            foreach (UltraDataRow dataRow in this.legalValuesDataSource.Rows)
            {
                if (dataRow[VALUE].ToString() == value)
                {
                    count ++;
                }
            }
            return count;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the editMode on the control, if the editMode is in 'Edit Only' mode then the users is not allowed to 
        /// add/remove rows of data.  The users will see the text that directs then to remove/modify, while
        /// if the editMode is 'FullEdit' the users will see the text which directs them to add/remove/modify.
        /// </summary>
        private void SetGridProperties()
        {
            if (this.editMode == EditMode.EditOnly )
            {              
                // EditOnly removes the add row; the Value column was already made read-only in
                // LoadGridDataSource, and deleting rows stays possible.
                this.legalValuesGrid.DisplayLayout.Override.AllowAddNew = InfraUltraGrid.AllowAddNew.No;   
                this.label1.Text = DataflowOptions.RemoveModifyMsg;                              
            }
            else //editMode.FullEdit
            {   
                this.label1.Text = DataflowOptions.AddRemoveModifyMsg;              
            }

        }

        /// <summary>
        /// Loads the LegalValues into the ultra data source.  
        /// </summary>
        private void LoadGridDataSource()
        {
            if (this.editMode == EditMode.EditOnly)
            {
                // Set on the data source column before any rows are added; the Label column stays
                // editable.
                this.legalValuesDataSource.Band.Columns[VALUE].ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            }

            foreach (LegalValue legalValue in this.legalValues)
            {
                UltraDataRow RowAdded;
                // One row per collection item, in collection order.
                RowAdded = legalValuesDataSource.Rows.Add();
                RowAdded[VALUE] = legalValue.value;
                RowAdded[LABEL] = legalValue.label;
            }
        }

        private void legalValuesGrid_BeforeRowsDeleted(object sender, Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventArgs e)
        {
            StringBuilder messageText = new StringBuilder();
            // The prompt is formatted with the number of rows being deleted and replaces the
            // grid's built-in prompt, which is switched off on the next line.
            messageText.AppendFormat(DataflowOptions.DeleteLegalValueConfirmMsg, e.Rows.Length);
            e.DisplayPromptMsg = false;
            if (CM.MessageBox.Show(messageText.ToString(), TITLE, MessageButtons.OKCancel, MessageIcon.Question) == MessageResult.Cancel)
            {                
                // Cancel keeps all the selected rows; OK lets the grid delete them.
                e.Cancel = true;
            }
        }

        #endregion

        #region IOptionControl Members
        /// <summary>
        /// Gets called from the container (property editor) to determine the dimensions 
        /// and control type to put into the editor.
        /// </summary>
        /// <returns>A reference to itself</returns>
        public Elvizo.ESD.Controls.UserControl GetUserControl()
        {
            // Returns this instance, so the host shows this control itself.
            return this;
        }

        /// <summary>
        /// Returns the title to put into the property editor's title.
        /// </summary>
        /// <returns>return the title for the editor</returns>
        public string GetTitle()
        {
            return TITLE;
        }
        #endregion

        #region Nested type: EditMode
        /// <summary>
        /// Values used to determine the edit mode that the control is in.
        /// </summary>
        public enum EditMode
        {
            /// <summary>
            /// User can only edit/see values, but cannot add or remove values
            /// </summary>
            EditOnly,

            /// <summary>
            /// Values can be added, edit, and removed.
            /// </summary>
            FullEdit,
        }
        #endregion




    }
}

using System;

using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

using Elvizo.ESD.Controls;
using Elvizo.ESD.CM;
using Elvizo.ESD.Utilities;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.Dataflows.Options
{
	[Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.HelpTopic]
	public partial class DataflowOptionsControl : Elvizo.ESD.Controls.UserControl, IOptionControl, Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.IHelpTopic
	{
        private readonly string NAME = DataflowOptions.EditorName;
        private readonly string TITLE = DataflowOptions.DataflowOptionsTitle;
        private const string DESCRIPTION = "Description";
        private const string MISSING_TARGETS = "MissingTargets";

        private delegate void ProcessOptionItemDelegate(OptionItem optionItem);

        private DataflowOptionsModel model;
        private ProcessOptionItemDelegate processAfterOK;
        private System.ComponentModel.IContainer components;
        private System.Drawing.Image warningImage;
        private bool dirty = false;
        private DataflowOptionEditorControl optionEditorControl;
        private CommonEditorDialogFactory commonEditorDialogFactory;

		#region Constructors

 		public DataflowOptionsControl(CommonEditorDialogFactory commonEditorDialogFactory)
		{

            this.InitializeComponent();
            // The grid is bound to this data source, so grid row indexes and data row indexes are
            // used interchangeably elsewhere; anything that reorders the grid rows apart from the
            // data rows would break that lookup.
            this.optionListGrid.DataSource = this.dataflowOptionsDataSource;

			// Set initial labels & translations
            this.warningImage = Elvizo.ESD.Utilities.ImageManager.GetImage("warning.png");

            this.messageLabel.Text = DataflowOptions.NoOptionDefinedMsg;
            this.warningPictureBox.Image = this.warningImage;
            this.warningLabel.Text = DataflowOptions.WarningMsg;

            this.commonEditorDialogFactory = commonEditorDialogFactory;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Public Procedures

        public void Save()
        {
            // Rebuilds the model's options from the row tags in list order; rows removed from the
            // list are dropped from the model here.
            model.Options.Clear();
            foreach (UltraDataRow row in dataflowOptionsDataSource.Rows)
            {
                model.Options.Add((OptionItem)row.Tag);
            }
        }

        #endregion

        #region Properties

        public bool Dirty { get { return dirty; } }

        public DataflowOptionsModel Model
        {
            get
            {
                return null;
            }

            set
            {
                this.model = value;
                // With no options nothing is loaded, and the message label keeps the text set in
                // the constructor.
                if (this.model != null && this.model.Options.Count > 0)
                {
                    LoadOptionsList(this.model.Options);
                }
            }
        }

        #endregion

        #region Private Procedures

        private bool VerifyOptionName(OptionItem optionItem)
        {
            bool bvalid = true;

            // Duplicate names are checked only when adding, by exact case-sensitive comparison
            // with the names already listed; modifying an option never triggers this check.
            if (this.optionEditorControl.Mode == DataflowOptionEditorControl.EditMode.Adding)
            {
                foreach (UltraDataRow dataRow in this.dataflowOptionsDataSource.Rows)
                {
                    if (dataRow[NAME].ToString() == optionItem.Option.name)
                    {
                        MessageBox.Show(DataflowOptions.OptionNameUniqueMsg, TITLE, MessageButtons.OK, MessageIcon.Error);
                        bvalid = false;
                    }
                }
            }

            return bvalid;
        }

        // In:   optionItems = list of all defined options.
        // Out:  Each defined options is added to the list displayed in the option lst grid.
        private void LoadOptionsList(OptionItems optionItems)
        {
            foreach (OptionItem optionItem in optionItems)
            {
                AddRowToList(optionItem);
            }
            CheckForMissingTargets();
        }

        // In:   N/A
        // Out:  Each row whose missing target cell is true gets a warning icon on its 
        //       option name.  If there are any rows with the missing target cell set to 
        //       true, the warning text and icon are displayed; otherwise they are hidden.
        private void CheckForMissingTargets()
        {
            bool hasMissingTarget = false;

            // Add the warning icon to the option name of each option that has
            // a missing target stage.
            foreach (UltraGridRow row in this.optionListGrid.Rows)
            {
                // The column is typed bool with a default of false, so the cast cannot meet a null
                // here.
                if ((bool)row.Cells[MISSING_TARGETS].Value)
                {
                    row.Cells[NAME].Appearance.Image = this.warningImage;
                    hasMissingTarget = true;
                }
            }
            // If one or more rows in the option list grid have created any warnings,
            // enable the warning visblility.
            if (hasMissingTarget)
            {
                this.warningLabel.Visible = true;
                this.warningPictureBox.Visible = true;
            }
            else
            {
                this.warningLabel.Visible = false;
                this.warningPictureBox.Visible = false;
            }
        }

        // In:   row = the data row to fill, optionItem = a defined option with all of its values
        // Out:  The display columns of the row are set from the option and the option
        //       is stored as the tag of the row.
        private void SetListData(UltraDataRow row, OptionItem optionItem)
        {
            // Set display columns from object
            row[DataflowOptions.EditorLabel] = optionItem.Option.label;
            row[NAME] = optionItem.Option.name;
            row[DESCRIPTION] = optionItem.Option.description;
            row[DataflowOptions.EditorDefaultValue] = optionItem.Option.defaultValue;
            if (optionItem.OptionTarget == OptionItem.ApplysTo.AllStages)
            {
                row[DataflowOptions.EditorTargets] = DataflowOptions.AllStages;
            }
            else
            {
                row[DataflowOptions.EditorTargets] = TargetsToDisplay(optionItem.Targets);
            }

            // Set ourselves as tag for this row
            row.Tag = optionItem;
        }

        // In:   optionItem = A defined option with all of its values
        // Out:  A row for the option is added to the dataset of the option grid and
        //       flagged if one of its target stages does not exist.
        private void AddRowToList(OptionItem optionItem)
        {
            // Add the data set row
            UltraDataRow row = this.dataflowOptionsDataSource.Rows.Add(false);
            SetListData(row, optionItem);

            // Check for missing targets
            if (optionItem.Targets != null)
            {
                foreach (StageTarget stageTarget in optionItem.Targets)
                {
                    // Once any target's stage is missing the row stays flagged; later targets
                    // cannot reset it.
                    if (!this.model.StageExists(stageTarget.StageId))
                    {
                        row[MISSING_TARGETS] = true;
                    }
                }
            }
            
            // The grid contains one or more stage options, update the message above the list grid.
            this.messageLabel.Text = DataflowOptions.OptionDefinedMsg;
        }

        // In:   optionItem = A defined option whose member values were just modified.
        // Out:  The selected row of the ListGrid is updated with the new option values.
        // 
        private void ModifyRowInList(OptionItem optionItem)
        {
            // Get the selected row in the option list grid.
            UltraGridRow gridRow = this.optionListGrid.ActiveRow;

            // Set the modified option values in the option list grid.
            UltraDataRow gridDataRow = this.dataflowOptionsDataSource.Rows[gridRow.Index];
            // SetListData replaces the row tag with the edited option, which is what Save later
            // collects.
            SetListData(gridDataRow, optionItem);

            // Update any missing target values in the row.
            gridDataRow[MISSING_TARGETS] = false;
            gridRow.Cells[NAME].Appearance.Image = null;
            // Re-evaluates the warning panel against the remaining flagged rows.
            CheckForMissingTargets();
        }

        // In:   Targets = the stage targets of an option
        // Out:  Comma separated stage and option names of each target whose stage exists.
        //       An empty string is returned if there are no such targets.
        private string TargetsToDisplay(OptionTargetCollection Targets)
        {
            System.Text.StringBuilder retStr = new System.Text.StringBuilder("");
            string displayOptionName;

            foreach (StageTarget entry in Targets)
            {
                displayOptionName = this.model.GetStageName(entry.StageId);

                // Targets whose stage no longer exists are left out of the text, so a flagged row
                // shows only its surviving targets. Two targets on stages "A" and "B" with options
                // "x" and "y" give "A x, B y".
                if (displayOptionName != null)
                {
                    if (retStr.Length > 0)
                    {
                        retStr.Append(", ");
                    }
                    retStr.Append(displayOptionName + " " + entry.OptionName);
                }
            }

            return retStr.ToString();
        }

        #endregion

        #region Event Handlers for Adding, Modifying, and Removing Defined Options

        private void addButton_Click(object sender, EventArgs e)
        {
            OptionItem optionItem = new OptionItem();
            CommonEditorDialog optionsDialog = CreateOptionEditor();
            // The editor control is created once and reused for every dialog, so its option and
            // mode must be reset before each ShowDialog.
            this.optionEditorControl.dataflowOption = optionItem;
            this.optionEditorControl.Mode = DataflowOptionEditorControl.EditMode.Adding;

            // Chooses what the OK handler does with the edited option for this dialog.
            this.processAfterOK = new ProcessOptionItemDelegate(AddRowToList);
            if (optionsDialog != null)
            {
                optionsDialog.ShowDialog();
            }
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            // Verify that something is selected.
            UltraGridRow gridRow = this.optionListGrid.ActiveRow;
            if (gridRow == null)
            {
                MessageBox.Show(DataflowOptions.OptionSelectMsg, TITLE,
                    MessageButtons.OK, MessageIcon.Warning);
                return;
            }

            ModifyOptionItem(gridRow.Index);
        }

        private void optionListGrid_RowDoubleClicked(object sender, RowDoubleClickEventArgs e)
        {
            ModifyOptionItem(e.RowIndex);
        }

        private void ModifyOptionItem(int Index)
        {
            UltraDataRow gridRow = this.dataflowOptionsDataSource.Rows[Index];

            // Provide a warning if there are missing target stage processes for this option.
            if ((bool)gridRow[MISSING_TARGETS])
            {
                MessageBox.Show(DataflowOptions.MissingStageMsg, TITLE,
                    MessageButtons.OK, MessageIcon.Warning);
            }

            // Create the option editor since we have a selected option in the option list grid.
            OptionItem dataflowOption = (OptionItem)((OptionItem)gridRow.Tag).Clone();
            CommonEditorDialog optionsDialog = CreateOptionEditor();
            this.optionEditorControl.dataflowOption = dataflowOption;
            this.optionEditorControl.Mode = DataflowOptionEditorControl.EditMode.Modifying;

            this.processAfterOK = new ProcessOptionItemDelegate(ModifyRowInList);
            if (optionsDialog != null)
            {
                optionsDialog.ShowDialog();
            }
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // Verify that something is selected.
            UltraGridRow gridRow = this.optionListGrid.ActiveRow;
            if (gridRow == null)
            {
                MessageBox.Show(DataflowOptions.OptionSelectMsg, TITLE,
                    MessageButtons.OK, MessageIcon.Warning);
                return;
            }

            // Confirm removal of the selected option
            if (MessageBox.Show(DataflowOptions.OptionDeleteConfirmMsg, TITLE,
                MessageButtons.YesNo, MessageIcon.Question) == MessageResult.Yes)
            {
                this.dataflowOptionsDataSource.Rows.RemoveAt(gridRow.Index, false);
                // The option set is marked changed only on a confirmed removal.
                this.dirty = true;
            }

            // If there are no more options in the list, indicate to the user.
            if (this.dataflowOptionsDataSource.Rows.Count < 1)
            {
                this.messageLabel.Text = DataflowOptions.NoOptionDefinedMsg;
            }
        }

        private CommonEditorDialog CreateOptionEditor()
        {
            if (this.optionEditorControl == null)
            {
                // The model must be assigned before the first add or modify, because the editor is
                // built from it here and keeps it for later dialogs.
                this.optionEditorControl = new DataflowOptionEditorControl(this.model.StageOptions, this.commonEditorDialogFactory);
                this.optionEditorControl.Model = this.model;
            }

            CommonEditorDialog optionsDialog = this.commonEditorDialogFactory.CreateCommonEditorDialog(this.optionEditorControl, this.optionEditorControl.GetTitle());
            // A new dialog is created on each call, so the handler is attached to that dialog
            // only.
            optionsDialog.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(optionsDialog_ButtonClicked);

            return optionsDialog;
        }

        void optionsDialog_ButtonClicked(object sender, CommonEditorEventArg e)
        {
            // Disable closing the model dialoge window if there are errors in the user input.
            if (e.ButtonClicked == EditorResult.OK)
            {
                //  Setting Cancel to false allows the Editor Dialog to close.
                if (this.optionEditorControl.Save() && VerifyOptionName(this.optionEditorControl.dataflowOption))
                {
                    // Marked changed only when the edit passed both checks.
                    this.dirty = true;
                    // Adds a new row or rewrites the active row, depending on which button opened
                    // this dialog.
                    this.processAfterOK(this.optionEditorControl.dataflowOption);
                    // Allow the dialog to close
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = false;
            }
        }

        public Elvizo.ESD.Controls.UserControl GetUserControl()
        {
            return this;
        }

        public string GetTitle()
        {
            return TITLE;
        }

        public string Topic
        {
            get { return "1029"; }
        }
                #endregion
	}
}

/*
 * Implements a WinForms editor for one dataflow option: its name, label, description, legal values
 * and default value, and whether it applies to all stages or to chosen stages and stage options.
 * The constructor builds the controls and fills a two-band data source (stages, each with its
 * options) from the StageOptionsItems. It then binds the grid and installs a creation filter that
 * draws one shared options header above the rows. Assigning dataflowOption copies the option into
 * the controls. Checking option rows narrows the working legal values, held in
 * legalValuesTextEditor.Tag, to those every checked option accepts, and that refreshes the
 * default-value list. Save writes the controls back into the option and needs Model to have been
 * set, because it asks the model to validate.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Reflection;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinToolbars;

using Elvizo.ESD.Controls;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.CM;
using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Dataflows.Options
{
	/// <summary>
	/// Summary description for DataflowOptionEditorControl.
	/// </summary>
    [HelpTopic]
    public class DataflowOptionEditorControl : Elvizo.ESD.Controls.UserControl, IOptionControl, IHelpTopic
    {
        /// <summary>
        /// Specifies the modes of operation of the editor
        /// </summary>
        public enum EditMode
        {
            /// <summary>
            /// Indicates that the dialog control is being used to edit the attributes of an existing option
            /// </summary>
            Modifying = 0,

            /// <summary>
            /// Indicates that the dialog control is being used to add a new option
            /// </summary>
            Adding = 1
        };

        /// <summary>
        /// Root band STAGES holds Select, StageName and StageID; child band OPTIONS holds Select,
        /// Name, Label, default value, legal values and Description. The grid binds to it, and the
        /// selection and search methods read it directly rather than the grid rows.
        /// </summary>
        private UltraDataSource stagsOptionsListDataSource; 
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Stage list supplied to the constructor; LoadList turns it into data source rows.
        /// </summary>
        private StageOptionsItems stageOptionsItems;
        /// <summary>
        /// Option being edited; LoadOptionValues reads it and Save writes into it.
        /// </summary>
        private OptionItem optionItem;
        /// <summary>
        /// Used only by Save to validate the edited option.
        /// </summary>
        private DataflowOptionsModel model;		
        private DataflowOptionEditorControl.EditMode mode;
        /// <summary>
        /// Kept so SetFirstRowSpacing can ask it for the height of the header it draws.
        /// </summary>
        private DataflowOptionEditorControl.Single_Column_Header_At_Top_Creation_Filter gridCreationFilter;		
        /// <summary>
        /// Row whose RowSpacingBefore was enlarged to make room for the drawn header; it is
        /// remembered so the gap can be removed when another row becomes first.
        /// </summary>
        private UltraGridRow lastFirstRow;
        /// <summary>
        /// Default values of the checked options that have legal values, rebuilt by
        /// GetValidLegalValues. The TextChanged handler uses them to choose a default, and they
        /// stay null until the first recomputation.
        /// </summary>
        private ArrayList defaultValues;
        private CommonEditorDialogFactory commonEditorDialogFactory;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Resource-based column keys, the same ones used when the designer code creates the data
        /// and grid columns, so every cell lookup by these keys depends on them matching.
        /// </summary>
        private readonly string SELECT = DataflowOptions.EditorSelect;
        private readonly string LABEL = DataflowOptions.EditorLabel;
        private readonly string NAME = DataflowOptions.EditorName;
        private readonly string TITLE = DataflowOptions.DefineDataflowOptionTitle;
        private const string CELL_TRUE = "True";
        private const string CELL_FALSE = "False";
        /// <summary>
        /// Column and band keys: STAGES names the root band and OPTIONS the child band of both the
        /// data source and the grid.
        /// </summary>
        private const string STAGE_ID = "StageID";
        private const string STAGE_NAME = "StageName";
        private const string OPTIONS = "Options";
        private const string STAGES = "Stages";
        private const string DESCRIPTION = "Description";

        private Elvizo.ESD.Controls.Label nameLabel;
        private Elvizo.ESD.Controls.Label label2;
        private Elvizo.ESD.Controls.Label label3;
        private Elvizo.ESD.Controls.Label label4;
        private Elvizo.ESD.Controls.TextEditor optionNameTextEditor;
        private Elvizo.ESD.Controls.TextEditor descriptionTextEditor;
        private Elvizo.ESD.Controls.TextEditor legalValuesTextEditor;
        private Elvizo.ESD.Controls.Label label1;
        private Elvizo.ESD.Controls.RadioButton selectedStagesRadioButton;
        private Elvizo.ESD.Controls.RadioButton allStagesRadioButton;
        private Elvizo.ESD.Controls.CheckBox includesTransformsCheckBox;
        private LegalValuesEditorControl legalValuesEditorControl;
        private Elvizo.ESD.Controls.Label label5;
        private Elvizo.ESD.Controls.TextEditor optionLabelTextEditor;
        private Elvizo.ESD.Controls.Button legalValuesEditButton;
        private Elvizo.ESD.Controls.Button legalValuesClearButton;
        private ToolTip toolTip;
        private ToolBarsManager toolbarsManager;
        private PopupMenuTool contextMenu;
        private ButtonTool buttonTool;
        private Elvizo.ESD.Controls.GroupLabel messageGroupLabel;
        private Grid stageOptionsListGrid;
        /// <summary>
        /// Items are the legal values: the stored value is the legal value and the shown text is
        /// "value = label".
        /// </summary>
        private Elvizo.ESD.Controls.ComboBox defaultValueComboBox;

        /// <summary>
        /// Creates an instance of the DataflowOptionEditorControl
        /// </summary>
        /// <param name="StagesOptions">The stages and their options that can be targeted</param>
        /// <param name="commonEditorDialogFactory">A factory object used to create editor dialogs</param>
        public DataflowOptionEditorControl(StageOptionsItems StagesOptions, CommonEditorDialogFactory commonEditorDialogFactory)
        {
            // Designer setup must come first because InitializeOtherUIComponents sets images on
            // the buttons and attaches the context menu to the grid that it creates.
            InitializeComponent();
            InitializeOtherUIComponents();
                                    
            // The stage list must be stored before LoadList enumerates it, and SetGridOptions
            // binds the grid only after the rows exist.
            this.stageOptionsItems = StagesOptions;
            this.commonEditorDialogFactory = commonEditorDialogFactory;
            LoadList();
            SetGridOptions();						
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the designer-created data source and tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand1 = new Infragistics.Win.UltraWinDataSource.UltraDataBand(OPTIONS);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorSelect);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(NAME);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorLabel);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorDefaultValue);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorLegalValue);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DESCRIPTION);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorSelect);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(STAGE_NAME);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(STAGE_ID);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowOptionEditorControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand(STAGES, -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorSelect);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(STAGE_NAME);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(STAGE_ID);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(OPTIONS);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand(OPTIONS, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorSelect);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(NAME);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorLabel);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorDefaultValue);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorLegalValue);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DESCRIPTION);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.stagsOptionsListDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.stageOptionsListGrid = new Elvizo.ESD.Controls.Grid();
            this.nameLabel = new Elvizo.ESD.Controls.Label();
            this.label2 = new Elvizo.ESD.Controls.Label();
            this.label3 = new Elvizo.ESD.Controls.Label();
            this.label4 = new Elvizo.ESD.Controls.Label();
            this.optionNameTextEditor = new Elvizo.ESD.Controls.TextEditor();
            this.descriptionTextEditor = new Elvizo.ESD.Controls.TextEditor();
            this.legalValuesTextEditor = new Elvizo.ESD.Controls.TextEditor();
            this.label1 = new Elvizo.ESD.Controls.Label();
            this.selectedStagesRadioButton = new Elvizo.ESD.Controls.RadioButton();
            this.allStagesRadioButton = new Elvizo.ESD.Controls.RadioButton();
            this.includesTransformsCheckBox = new Elvizo.ESD.Controls.CheckBox();
            this.label5 = new Elvizo.ESD.Controls.Label();
            this.optionLabelTextEditor = new Elvizo.ESD.Controls.TextEditor();
            this.legalValuesEditButton = new Elvizo.ESD.Controls.Button();
            this.legalValuesClearButton = new Elvizo.ESD.Controls.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.messageGroupLabel = new Elvizo.ESD.Controls.GroupLabel();
            this.defaultValueComboBox = new Elvizo.ESD.Controls.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.stagsOptionsListDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stageOptionsListGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.legalValuesTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.includesTransformsCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionLabelTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultValueComboBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // stagsOptionsListDataSource
            // 
            ultraDataColumn1.DataType = typeof(bool);
            ultraDataColumn2.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn4.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn5.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataBand1.Columns.AddRange(new object[] {
                ultraDataColumn1,
                ultraDataColumn2,
                ultraDataColumn3,
                ultraDataColumn4,
                ultraDataColumn5,
                ultraDataColumn6});
            this.stagsOptionsListDataSource.Band.ChildBands.AddRange(new object[] {
                ultraDataBand1});
            ultraDataColumn7.DataType = typeof(bool);
            ultraDataColumn8.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn9.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.stagsOptionsListDataSource.Band.Columns.AddRange(new object[] {
                ultraDataColumn7,
                ultraDataColumn8,
                ultraDataColumn9});
            this.stagsOptionsListDataSource.Band.Key = STAGES;
            // 
            // stageOptionsListGrid
            // 
            this.stageOptionsListGrid.AllowDrop = true;
            resources.ApplyResources(this.stageOptionsListGrid, "stageOptionsListGrid");
            this.tableLayoutPanel1.SetColumnSpan(this.stageOptionsListGrid, 7);
            this.stageOptionsListGrid.Cursor = System.Windows.Forms.Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.stageOptionsListGrid.DisplayLayout.Appearance = appearance1;
            this.stageOptionsListGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridBand1.ColHeadersVisible = false;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.MaxWidth = 45;
            ultraGridColumn1.MinWidth = 45;
            ultraGridColumn1.Width = 45;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 594;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Hidden = true;
            ultraGridColumn3.Width = 84;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridBand1.Columns.AddRange(new object[] {
                ultraGridColumn1,
                ultraGridColumn2,
                ultraGridColumn3,
                ultraGridColumn4});
            ultraGridBand2.ColHeadersVisible = false;
            ultraGridColumn5.Header.VisiblePosition = 0;
            ultraGridColumn5.MaxWidth = 45;
            ultraGridColumn5.MinWidth = 45;
            ultraGridColumn5.Width = 45;
            ultraGridColumn6.Header.VisiblePosition = 1;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn6.Width = 116;
            ultraGridColumn7.Header.VisiblePosition = 2;
            ultraGridColumn7.Width = 153;
            ultraGridColumn8.Header.VisiblePosition = 3;
            ultraGridColumn8.Width = 124;
            ultraGridColumn9.Header.VisiblePosition = 4;
            ultraGridColumn9.Width = 317;
            ultraGridColumn10.Header.VisiblePosition = 5;
            ultraGridColumn10.Hidden = true;
            ultraGridColumn10.Width = 116;
            ultraGridBand2.Columns.AddRange(new object[] {
                ultraGridColumn5,
                ultraGridColumn6,
                ultraGridColumn7,
                ultraGridColumn8,
                ultraGridColumn9,
                ultraGridColumn10});
            ultraGridBand2.Indentation = 0;
            ultraGridBand2.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            ultraGridBand2.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.stageOptionsListGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.stageOptionsListGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.stageOptionsListGrid.DisplayLayout.CaptionAppearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.stageOptionsListGrid.DisplayLayout.Override.AddRowCellAppearance = appearance3;
            this.stageOptionsListGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.stageOptionsListGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.stageOptionsListGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.stageOptionsListGrid.DisplayLayout.Override.CellAppearance = appearance4;
            this.stageOptionsListGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            this.stageOptionsListGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.stageOptionsListGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.stageOptionsListGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.stageOptionsListGrid.DisplayLayout.Override.TemplateAddRowCellAppearance = appearance5;
            this.stageOptionsListGrid.DisplayLayout.RowConnectorColor = System.Drawing.Color.FromArgb(0, 78, 152);
            this.stageOptionsListGrid.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.None;
            this.stageOptionsListGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.stageOptionsListGrid.Name = "stageOptionsListGrid";
            this.stageOptionsListGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.stageOptionsListGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.stageOptionsListGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.stageOptionsListGrid_CellChange);
            this.stageOptionsListGrid.BeforeSortChange += new Infragistics.Win.UltraWinGrid.BeforeSortChangeEventHandler(this.stageOptionsListGrid_BeforeSortChange);
            this.stageOptionsListGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.stageOptionsListGrid_MouseDown);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // optionNameTextEditor
            // 
            resources.ApplyResources(this.optionNameTextEditor, "optionNameTextEditor");
            this.optionNameTextEditor.Name = "optionNameTextEditor";
            this.optionNameTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.optionNameTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.optionNameTextEditor.AfterExitEditMode += new System.EventHandler(this.optionNameTextEditor_AfterExitEditMode);
            // 
            // descriptionTextEditor
            // 
            resources.ApplyResources(this.descriptionTextEditor, "descriptionTextEditor");
            this.tableLayoutPanel1.SetColumnSpan(this.descriptionTextEditor, 5);
            this.descriptionTextEditor.Name = "descriptionTextEditor";
            this.descriptionTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.descriptionTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // legalValuesTextEditor
            // 
            resources.ApplyResources(this.legalValuesTextEditor, "legalValuesTextEditor");
            this.tableLayoutPanel1.SetColumnSpan(this.legalValuesTextEditor, 3);
            this.legalValuesTextEditor.Name = "legalValuesTextEditor";
            this.legalValuesTextEditor.ReadOnly = true;
            this.legalValuesTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.legalValuesTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.MinimumSize = new System.Drawing.Size(60, 13);
            this.label1.Name = "label1";
            // 
            // selectedStagesRadioButton
            // 
            resources.ApplyResources(this.selectedStagesRadioButton, "selectedStagesRadioButton");
            this.selectedStagesRadioButton.Name = "selectedStagesRadioButton";
            this.selectedStagesRadioButton.CheckedChanged += new System.EventHandler(this.selectedStagesRadioButton_CheckedChanged);
            // 
            // allStagesRadioButton
            // 
            resources.ApplyResources(this.allStagesRadioButton, "allStagesRadioButton");
            this.allStagesRadioButton.MinimumSize = new System.Drawing.Size(116, 20);
            this.allStagesRadioButton.Name = "allStagesRadioButton";
            this.allStagesRadioButton.CheckedChanged += new System.EventHandler(this.allStagesRadioButton_CheckedChanged);
            // 
            // includesTransformsCheckBox
            // 
            resources.ApplyResources(this.includesTransformsCheckBox, "includesTransformsCheckBox");
            this.includesTransformsCheckBox.MinimumSize = new System.Drawing.Size(136, 20);
            this.includesTransformsCheckBox.Name = "includesTransformsCheckBox";
            this.includesTransformsCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.includesTransformsCheckBox.UseMnemonics = true;
            this.includesTransformsCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // optionLabelTextEditor
            // 
            resources.ApplyResources(this.optionLabelTextEditor, "optionLabelTextEditor");
            this.tableLayoutPanel1.SetColumnSpan(this.optionLabelTextEditor, 3);
            this.optionLabelTextEditor.Name = "optionLabelTextEditor";
            this.optionLabelTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.optionLabelTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // legalValuesEditButton
            // 
            appearance6.BackColor = System.Drawing.SystemColors.Control;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.legalValuesEditButton.Appearance = appearance6;
            resources.ApplyResources(this.legalValuesEditButton, "legalValuesEditButton");
            this.legalValuesEditButton.Name = "legalValuesEditButton";
            this.toolTip.SetToolTip(this.legalValuesEditButton, resources.GetString("legalValuesEditButton.ToolTip"));
            this.legalValuesEditButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.legalValuesEditButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.legalValuesEditButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.legalValuesEditButton.Click += new System.EventHandler(this.legalValuesEditButton_Click);
            // 
            // legalValuesClearButton
            // 
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.legalValuesClearButton.Appearance = appearance7;
            resources.ApplyResources(this.legalValuesClearButton, "legalValuesClearButton");
            this.legalValuesClearButton.Name = "legalValuesClearButton";
            this.toolTip.SetToolTip(this.legalValuesClearButton, resources.GetString("legalValuesClearButton.ToolTip"));
            this.legalValuesClearButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.legalValuesClearButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.legalValuesClearButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.legalValuesClearButton.Click += new System.EventHandler(this.legalValuesClearButton_Click);
            // 
            // messageGroupLabel
            // 
            resources.ApplyResources(this.messageGroupLabel, "messageGroupLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.messageGroupLabel, 7);
            this.messageGroupLabel.Name = "messageGroupLabel";
            // 
            // defaultValueComboBox
            // 
            resources.ApplyResources(this.defaultValueComboBox, "defaultValueComboBox");
            this.tableLayoutPanel1.SetColumnSpan(this.defaultValueComboBox, 3);
            this.defaultValueComboBox.DisplayGridLines = false;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.defaultValueComboBox.DisplayLayout.Appearance = appearance8;
            this.defaultValueComboBox.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            this.defaultValueComboBox.DisplayLayout.Override.CellAppearance = appearance9;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.defaultValueComboBox.DisplayLayout.Override.RowAppearance = appearance10;
            this.defaultValueComboBox.DisplayLayout.Override.TipStyleCell = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.defaultValueComboBox.DisplayLayout.Override.TipStyleScroll = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.defaultValueComboBox.Name = "defaultValueComboBox";
            this.defaultValueComboBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.defaultValueComboBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.stageOptionsListGrid, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.messageGroupLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.nameLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.optionNameTextEditor, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label5, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.legalValuesClearButton, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this.optionLabelTextEditor, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.legalValuesEditButton, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.descriptionTextEditor, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.legalValuesTextEditor, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.defaultValueComboBox, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 7);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.selectedStagesRadioButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.allStagesRadioButton, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.includesTransformsCheckBox, 4, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // DataflowOptionEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(688, 428);
            this.Name = "DataflowOptionEditorControl";
            ((System.ComponentModel.ISupportInitialize)(this.stagsOptionsListDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stageOptionsListGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.legalValuesTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.includesTransformsCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionLabelTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultValueComboBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Gets or sets the option item displayed by this control
        /// </summary>
        public OptionItem dataflowOption
        {
            get { return optionItem; }
            set
            {
                // A null assignment only stores null and leaves the controls showing their
                // previous values.
                optionItem = value;
                if (optionItem != null)
                {
                    // Repopulates every field and the stage selections from the new option.
                    LoadOptionValues();
                }
            }
        }

        /// <summary>
        /// Sets the "management component"
        /// </summary>
        public DataflowOptionsModel Model
        {
            // Write-only; Save calls ValidateOptionItem on it.
            set { model = value; }
        }

        /// <summary>
        /// Returns the mode that the control is operating in.
        /// </summary>
        public DataflowOptionEditorControl.EditMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                // The option name is frozen while modifying; the same mode is also passed to
                // validation as the modifying flag.
                if (mode == DataflowOptionEditorControl.EditMode.Modifying)
                {
                    //Disables option Name TextBox when in modifying mode
                    optionNameTextEditor.ReadOnly = true;
                    optionNameTextEditor.BorderStyle = UIElementBorderStyle.None;
                }
                else
                {
                    // Adding mode restores a normal, editable, bordered name box.
                    optionNameTextEditor.ReadOnly = false;
                    optionNameTextEditor.BorderStyle = UIElementBorderStyle.Default;
                }
            }
        }


        /// <summary>
        /// Saves all the settings made by the user
        /// </summary>
        public bool Save()
        {
            // Fields are copied into optionItem before validation, so the option keeps the edited
            // values even when validation fails and Save returns false.
            bool saved = true;
            
            //saves general options values
            optionItem.Option.label = optionLabelTextEditor.Text;
            optionItem.Option.name = optionNameTextEditor.Text;

            // This pretty little trick ensures that pasting a value works
            object value = defaultValueComboBox.Value;
            // When the combo has no selected Value, its Text is stored instead, so a typed or
            // pasted entry that matches no list item is still saved.
            optionItem.Option.defaultValue = (value != null) ? value.ToString() : defaultValueComboBox.Text;

            optionItem.IncludesTransforms = includesTransformsCheckBox.Checked;
            // The working legal-value collection kept in the Tag, as edited by the legal-values
            // dialog or narrowed by stage selections.
            optionItem.Option.legalValues = (LegalValueCollection)this.legalValuesTextEditor.Tag;
            optionItem.Option.description = descriptionTextEditor.Text;
            // Every option saved here is marked readable and writeable.
            optionItem.Option.readable = true;
            optionItem.Option.writeable = true;
            //saves the selected targets
            if (allStagesRadioButton.Checked)
            {
                // All-stages mode stores no target list.
                optionItem.OptionTarget = OptionItem.ApplysTo.AllStages;
                optionItem.Targets = null;
            }
            else
            {
                // Selected-stages mode rebuilds the target list from the current checks in the
                // data source.
                optionItem.OptionTarget = OptionItem.ApplysTo.SelectedStages;
                optionItem.Targets = GetStagesSelections();
            }

            //Validates the options selections made by the user
            ArrayList errors = model.ValidateOptionItem(optionItem, (mode == EditMode.Modifying));
            // Only the first error is shown to the user; Save then returns false.
            if (errors.Count > 0)
            {
                //the errors "summary" is a list of validations 
                saved = false;
                Elvizo.ESD.CM.MessageBox.Show(errors[0].ToString(), this.TITLE, MessageButtons.OK, MessageIcon.Warning);
            }

            return saved;
        }
		
        /// <summary>
        /// Initializes the user interface components not handled by the Infragistics designer.
        /// </summary>
        private void InitializeOtherUIComponents()
        {
            Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            //Define the legal values button´s image.
            legalValuesEditButton.Appearance.Image = Elvizo.ESD.Utilities.ImageManager.GetImage("edit16.png");
            // The edit and clear buttons get their icons here rather than in the designer code.
            legalValuesClearButton.Appearance.Image = Elvizo.ESD.Utilities.ImageManager.GetImage("delete16.png");

            //Define the grid header click action.
            stageOptionsListGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;

            /* ToolBar manager and ButtonTool used to  mimic a context menu on the options items. */
            toolbarsManager = new ToolBarsManager();
            // The popup tool and its single button are registered with the manager before the
            // button is added to the menu, and the menu is then bound to the grid.
            // BeforeToolDropdown relabels or cancels the menu, and ToolClick performs the
            // selection.
            contextMenu = new PopupMenuTool("contextMenu");
            buttonTool = new ButtonTool("SelectAll");
            toolbarsManager.Tools.Add(contextMenu);
            toolbarsManager.Tools.Add(buttonTool);
            contextMenu.Tools.Add(buttonTool);
            buttonTool.SharedProps.Caption = "SelectAll";
            toolbarsManager.SetContextMenuUltra(stageOptionsListGrid, "contextMenu");
            toolbarsManager.BeforeToolDropdown += new BeforeToolDropdownEventHandler(toolbarsManager_BeforeToolDropdown);
            toolbarsManager.ToolClick += new ToolClickEventHandler(toolbarsManager_ToolClick);
        }

        /// <summary>
        /// Load Options Definition values on screen
        /// </summary>
        private void LoadOptionValues()
        {
            // Clears checks and row locks left from a previously loaded option before new targets
            // are applied.
            ResetStagesSelections();
            optionLabelTextEditor.Text = optionItem.Option.label;
            optionNameTextEditor.Text = optionItem.Option.name;
            includesTransformsCheckBox.Checked = optionItem.IncludesTransforms;
            legalValuesTextEditor.Tag = optionItem.Option.legalValues;
            // Legal values must be non-null here, because ToDisplay is called on them directly.
            legalValuesTextEditor.Text = optionItem.Option.legalValues.ToDisplay();
            descriptionTextEditor.Text = optionItem.Option.description;
            // First empty the contents and then populate based upon the current value of legal
            // values. This will enable clipboard paste of a value.
            defaultValueComboBox.Clear();
            // The combo list is rebuilt from the option's legal values before the default is
            // assigned, so the default can match an item.
            foreach (LegalValue value in optionItem.Option.legalValues)
            {
                defaultValueComboBox.AddItem(value.Value, value.Value + " = " + value.Label);
            }
            defaultValueComboBox.Value = optionItem.Option.defaultValue;
			
            // Any other OptionTarget value leaves both radio buttons as they were.
            switch(optionItem.OptionTarget)
            {
                case OptionItem.ApplysTo.AllStages:
                    allStagesRadioButton.Checked = true;
                    break;
                case OptionItem.ApplysTo.SelectedStages:
                    selectedStagesRadioButton.Checked= true;
                    SetStagesSelections();
                    break;
            }
            // From here on, any change to the legal-values text rebuilds the default-value list
            // through legalValuesTextEditor_TextChanged.
            legalValuesTextEditor.TextChanged += new EventHandler(legalValuesTextEditor_TextChanged);
        }
                
        /// <summary>
        /// Uncheks all targets
        /// </summary>
        private void ResetStagesSelections()
        {            
            // Unchecks every stage and option and makes option rows editable again, undoing the
            // NoEdit lock that checking a stage applies.
            foreach (UltraGridRow stageRow in stageOptionsListGrid.Rows)
            {
                stageRow.Cells[SELECT].Value = false;
  
                foreach (UltraGridRow optionsRow in stageRow.ChildBands[0].Rows)
                {
                    optionsRow.Cells[SELECT].Value = false;
                    optionsRow.Activation = Activation.AllowEdit;
                }
            }
        }

        /// <summary>
        /// Finds all checked targets
        /// </summary>
        private OptionTargetCollection GetStagesSelections()
        {
            // A checked stage yields one target with an empty option name, and its options are
            // skipped. An unchecked stage yields one target for each checked option. Example: S1
            // checked, and S2 unchecked with option B checked, gives (S1, "") and (S2, "B").
            OptionTargetCollection optionTargetCollection = new OptionTargetCollection();

            StageTarget stageTarget;
            foreach (UltraDataRow stageRow in stagsOptionsListDataSource.Rows)
            {
                // The unboxing cast depends on Select holding a bool, as declared for both bands'
                // Select columns.
                if ((bool)stageRow[SELECT])
                {
                    stageTarget = new StageTarget(stageRow[STAGE_ID].ToString(), "");
                    optionTargetCollection.Add(stageTarget);
                }
                else
                {
                    foreach (UltraDataRow optionRow in stageRow.GetChildRows(OPTIONS))
                    {
                        if ((bool)optionRow[SELECT])
                        {
                            stageTarget = new StageTarget(stageRow[STAGE_ID].ToString(), optionRow[NAME].ToString());
                            optionTargetCollection.Add(stageTarget);
                        }
                    }
                }
            }
            return optionTargetCollection;
        }

        /// <summary>
        /// Checks the selections, based on the optionItem
        /// </summary>
        private void SetStagesSelections()
        {
            UltraDataRow row;
            // A target with an empty option name checks the whole stage row; otherwise it checks
            // the named option row. Targets whose stage or option is not in the list are ignored,
            // and so are items that are not StageTarget.
            foreach (object obj in optionItem.Targets)
            {
                StageTarget stageTarget = obj as StageTarget;
                if (stageTarget != null)
                {
                    if (string.IsNullOrEmpty(stageTarget.OptionName))
                    {
                        row = SearchStageRows(stageTarget.StageId);
                        if (row != null)
                        {
                            row[SELECT] = true;
                        }
                    }
                    else
                    {
                        row = SearchStageOptionsRows(stageTarget.StageId, stageTarget.OptionName);
                        if (row != null)
                        {
                            row[SELECT] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan comparing StageID as text; returns the first match, or null when none
        /// matches.
        /// </summary>
        private UltraDataRow SearchStageRows(string StageId)
        {
            UltraDataRow row = null;
            foreach (UltraDataRow rwCurrentRow in stagsOptionsListDataSource.Rows)
            {
                if (rwCurrentRow[STAGE_ID].ToString() ==  StageId)
                {
                    row = rwCurrentRow;
                    break;
                }
            }
            return row;
        }

        /// <summary>
        /// Finds the stage by StageID and then its child option by Name; returns null when either
        /// is missing.
        /// </summary>
        private UltraDataRow SearchStageOptionsRows(string StageId, string OptionName)
        {
            UltraDataRow stageRow = null, optionRow = null;
			
            foreach (UltraDataRow rwCurrentRow in stagsOptionsListDataSource.Rows)
            {
                if (rwCurrentRow[STAGE_ID].ToString() ==  StageId)
                {
                    stageRow = rwCurrentRow;
                    break;
                }
            }
            if (stageRow != null)					
            {
                foreach(UltraDataRow childRow in stageRow.GetChildRows(OPTIONS))
                {
                    if (childRow[NAME].ToString() == OptionName)
                    {
                        optionRow = childRow;
                        break;
                    }
                }
            }
            return optionRow;
        }

        private void SetGridOptions()
        {
            // Binding happens after LoadList has filled the data source.
            stageOptionsListGrid.DataSource = stagsOptionsListDataSource;
            // The caption is left-aligned and not bold, while Bands[0] rows, the stage rows, are
            // shown in bold.
            stageOptionsListGrid.DisplayLayout.CaptionAppearance.TextHAlign = HAlign.Left;
            stageOptionsListGrid.DisplayLayout.CaptionAppearance.FontData.Bold = DefaultableBoolean.False;
            // Set the "Name" row to bold
            // First band is the stage band, second is the options band. If the grid layout ever 
            // changes, this needs to be updated!
            stageOptionsListGrid.DisplayLayout.Bands[0].Override.RowAppearance.FontData.Bold = DefaultableBoolean.True;

            // Create a new single column header item

            stageOptionsListGrid.CreationFilter = gridCreationFilter = 
                new Single_Column_Header_At_Top_Creation_Filter(stageOptionsListGrid);
            
            // Reset the row spacing. This should be last so that all formatting has been applied.
            SetFirstRowSpacing();

        }

        /// <summary>
        /// Gives the first row in the active row scroll region a top gap; an empty grid has no
        /// first row and nothing changes.
        /// </summary>
        private void SetFirstRowSpacing()
        {
            UltraGridRow firstRow = stageOptionsListGrid.ActiveRowScrollRegion.FirstRow;
            if(firstRow != null)
            {
                SetFirstRowSpacing(firstRow);
            }
        }

        /// <summary>
        /// Moves the header gap from the previously remembered first row to the given row.
        /// </summary>
        private void SetFirstRowSpacing(UltraGridRow newFirstRow)
        {
            // This function is called when dirty, so check and only change if needed.
            if(( lastFirstRow == newFirstRow ))
            {
                // Same row as last time, so the spacing is already right.
                return;
            }

            // The old row's gap is removed so that only one row carries it.
            if(lastFirstRow != null)
            {
                // Reset the old one
                lastFirstRow.RowSpacingBefore = 0;
            }

            // The gap equals the options header height, so the header drawn by the creation filter
            // does not cover the first row.
            if(newFirstRow != null)
            {
                // Set it to the new one
                newFirstRow.RowSpacingBefore = gridCreationFilter.GetHeadersHeight(); 
            }

            // Remembered for the next call.
            lastFirstRow = newFirstRow;
        }

        /// <summary>
        /// Adds one stage row per item with Select false. Under it, each field definition becomes
        /// an option row, also unchecked, and its Tag holds the FieldDefinition that
        /// SetOptionSelection and GetValidLegalValues read back.
        /// </summary>
        private void LoadList()
        {
            foreach (StageOptionsItem stageOptionsItem in this.stageOptionsItems)
            {
                UltraDataRow stageRow = stagsOptionsListDataSource.Rows.Add();
                stageRow[STAGE_NAME] = stageOptionsItem.StageLabel;
                stageRow[STAGE_ID] = stageOptionsItem.StageID;
                stageRow[SELECT] = false;

                UltraDataRowsCollection optionsRows = stageRow.GetChildRows(OPTIONS);

                // A stage with null Options gets no child rows.
                if (stageOptionsItem.Options != null)
                {
                    foreach (FieldDefinition fieldDefinition in stageOptionsItem.Options)
                    {
                        UltraDataRow row = optionsRows.Add();
                        row[SELECT] = false;
                        row[NAME] = fieldDefinition.Name;
                        row[LABEL] = fieldDefinition.Label;
                        row[DataflowOptions.EditorDefaultValue] = fieldDefinition.DefaultValue;
                        // Each field definition's LegalValues must be non-null for ToDisplay.
                        row[DataflowOptions.EditorLegalValue] = fieldDefinition.LegalValues.ToDisplay();
                        row[DESCRIPTION] = fieldDefinition.Description;
                        row.Tag = fieldDefinition;
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the point and activates the grid row under it, so the context menu acts on the
        /// row that was right-clicked; points over no row leave the active row unchanged.
        /// </summary>
        private void SetActiveRowFromMouseLocation(Point mouseLocation)
        {
            UIElement element = stageOptionsListGrid.DisplayLayout.UIElement.ElementFromPoint(mouseLocation);
            if (element != null)
            {
                UltraGridRow row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
                if (row != null)
                {
                    stageOptionsListGrid.ActiveRow = row;
                }
            }
        }

        /// <summary>
        /// Tries to set an option as a target
        /// </summary>
        /// <param name="optionRow">The option to be selected</param>
        private bool SetOptionSelection(UltraGridRow optionRow)
        {
            //if no legal values perform the default operation (without validation checks)
            bool success = true;
            // With no working legal values the option is accepted unchecked. The legal values are
            // then recomputed from all checked options, so the first checked option's legal values
            // become the working set.
            if (((LegalValueCollection)legalValuesTextEditor.Tag).Count == 0)
            {
                optionRow.Cells[SELECT].Value = "true";
                GetValidLegalValues((LegalValueCollection)legalValuesTextEditor.Tag);
                SetOptionValues(optionRow);
            }
            else
            {
                //Validates if selection can be made
                UltraDataRow row = SearchStageOptionsRows(optionRow.ParentRow.Cells[STAGE_ID].Value.ToString(),
                    optionRow.Cells[NAME].Value.ToString());

                // Accepted when the option shares at least one legal value with the working set;
                // the field values are copied and the set is then narrowed again. Example: working
                // {1,2,3} and option {2,5} is accepted; option {7} is rejected with a warning and
                // the method returns false.
                if (ValidateSelectionLegalValue((LegalValueCollection) legalValuesTextEditor.Tag,
                                                ((FieldDefinition) row.Tag).LegalValues))
                {
                    SetOptionValues(optionRow);
                    GetValidLegalValues((LegalValueCollection) legalValuesTextEditor.Tag);
                }
                else
                {
                    //Does not accept the selection.
                    Elvizo.ESD.CM.MessageBox.Show(DataflowOptions.EditorIllegalSelectionMsg, this.TITLE, MessageButtons.OK, MessageIcon.Warning);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// validates legal values
        /// </summary>
        /// <param name="DataflowLegalValues">stage option legal values</param>
        /// <param name="newLegalValues">new target legal values</param>
        private bool ValidateSelectionLegalValue(LegalValueCollection DataflowLegalValues,
                                                 LegalValueCollection newLegalValues)
        {
            // Returns true when the new collection is empty or has any value equal to one in the
            // first collection. The loops run to the end even after a match.
            bool isOk = false;
            if (newLegalValues.Count > 0)
            {
                foreach (LegalValue newValue in newLegalValues)
                {
                    foreach (LegalValue optionValue in DataflowLegalValues)
                    {
                        if (newValue.value == optionValue.value)
                        {
                            isOk = true;
                        }
                    }
                }
            }
            else
            {
                isOk = true;
            }
            return isOk;

        }

        /// <summary>
        /// Marks the row checked and copies name, label, description and default value from it only
        /// into fields that are still empty, so the user's entries are kept. The default is copied
        /// only when the combo has no Value.
        /// </summary>
        private void SetOptionValues(UltraGridRow row)
        {
            row.Cells[SELECT].Value = "true";
            if (optionNameTextEditor.Text == "")
            {
                optionNameTextEditor.Text = row.Cells[NAME].Value.ToString();
            }
            if (optionLabelTextEditor.Text == "")
            {
                optionLabelTextEditor.Text = row.Cells[LABEL].Value.ToString();
            }
            if (defaultValueComboBox.Value == null)
            {
                defaultValueComboBox.Text = row.Cells[DataflowOptions.EditorDefaultValue].Value.ToString();
            }
            if (descriptionTextEditor.Text == "")
            {
                descriptionTextEditor.Text = row.Cells[DESCRIPTION].Value.ToString();
            }
        }

        /// <summary>
        /// gets valid legal values
        /// </summary>
        private void GetValidLegalValues(LegalValueCollection optionLegalValues)
        {
            // Computes the intersection of legal values over the checked options of unchecked
            // stages that have legal values; options without legal values do not constrain the
            // result.
            FieldDefinition fieldDefinition;
            int nTargets = 0;
            // Maps each legal value to the names of the options that list it, so a value listed by
            // every counted option has exactly nTargets entries.
            NameValueCollection existsCountHash = new NameValueCollection();
            Hashtable Descriptions = new Hashtable();
            defaultValues = new ArrayList();

            // Example: A {1,2} and B {2,3} give counts 1:1, 2:2 and 3:1 with nTargets 2, so only 2
            // survives. When no option qualifies, nTargets is 0 and the collection ends up empty.
            foreach (UltraDataRow stagerow in stagsOptionsListDataSource.Rows)
            {
                if (!(bool)stagerow[SELECT])
                {
                    foreach (UltraDataRow optionrow in stagerow.GetChildRows(OPTIONS))
                    {
                        if ((bool)optionrow[SELECT])
                        {
                            fieldDefinition = (FieldDefinition)optionrow.Tag;
                            if (fieldDefinition.LegalValues.Count > 0)
                            {
                                defaultValues.Add(fieldDefinition.DefaultValue);
                                nTargets++;
                                foreach (LegalValue value in fieldDefinition.LegalValues)
                                {
                                    existsCountHash.Add(value.value, fieldDefinition.Name);
                                    if (Descriptions[value.value] == null)
                                    {
                                        // The first label seen for a value is kept as its
                                        // description.
                                        Descriptions.Add(value.value, value.label);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //removes old legal values
            optionLegalValues.Clear();

            // The intersection replaces the contents of the passed collection in place, and that
            // collection is the one held in the Tag.
            for (int i = 0; i < existsCountHash.Count; i++)
            {
                string key = existsCountHash.GetKey(i);
                if (existsCountHash.GetValues(key).Length == nTargets)
                {
                    LegalValue newLegalValue = new LegalValue();
                    newLegalValue.value = key;
                    newLegalValue.label = (string)Descriptions[key];
                    optionLegalValues.Add(newLegalValue);
                }
            }
            // A text change here triggers legalValuesTextEditor_TextChanged, which rebuilds the
            // default-value list.
            legalValuesTextEditor.Text = ((LegalValueCollection)legalValuesTextEditor.Tag).ToDisplay();
        }

        private void legalValuesTextEditor_TextChanged(object sender, System.EventArgs e)
        {
            // Rebuilds the combo from the Tag's collection and then picks a default.
            LegalValueCollection legalValues = (LegalValueCollection) legalValuesTextEditor.Tag;

            // Get all legal values into the list.

            defaultValueComboBox.Clear();
            foreach (LegalValue value in legalValues)
            {
                defaultValueComboBox.AddItem(value.Value, value.Value + " = " + value.Label);
            }
            // Ensure that the current default value is in the list.

            if(defaultValues != null)
            {
                // Picks the first collected default that is also legal. Example: defaults
                // ["5","2"] with legal {2} skips "5" and selects "2".
                foreach (string defaultValue in defaultValues)
                {
                    foreach (LegalValue value in legalValues)
                    {
                        if(value.Value == defaultValue)
                        {
                            // The value is in the legal values.
                            defaultValueComboBox.Value = defaultValue;
                            return;
                        }
                    }
                }
                // When no collected default is legal, the first legal value is used; an empty
                // collection leaves nothing selected.
                if(legalValues.Count > 0)
                {
                    // Since the default value is not in the legal values, 
                    // use the first one in the list.
                    defaultValueComboBox.Value = legalValues[0].Value;

                }
            }
        }
        #region Event Handlers
        //Stage options grid

        private void stageOptionsListGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            // Every sort request is cancelled, so rows keep the order LoadList gave them.
            e.Cancel = true;
        }

        /// <summary>
        /// Reads the Name of the active row, which BeforeToolDropdown has ensured is an option row,
        /// and applies SetOptionSelection to every option with that name in every stage. Each
        /// rejected row shows its own warning and is left unchecked.
        /// </summary>
        private void toolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            UltraGridRow activeStageRow = this.stageOptionsListGrid.ActiveRow;
            if (activeStageRow != null)
            {
                string optionName = activeStageRow.Cells[NAME].Value.ToString();
                //option
                foreach (UltraGridRow stageRow in this.stageOptionsListGrid.Rows)
                {
                    foreach (UltraGridRow optionRow in stageRow.ChildBands[0].Rows)
                    {
                        if (optionRow.Cells[NAME].Value.ToString() == optionName)
                        {
                            SetOptionSelection(optionRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Band index 1 is the options band. The menu caption is filled with the option's label;
        /// over a stage row or over no row the dropdown is cancelled and no menu appears.
        /// </summary>
        private void toolbarsManager_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            // if user is not over an option, cancel the context menu event.
            if (stageOptionsListGrid.ActiveRow != null && stageOptionsListGrid.ActiveRow.Band.Index == 1)
            {
                StringBuilder contextDescription = new StringBuilder();
                contextDescription.AppendFormat(DataflowOptions.EditorSelectContext,
                                                this.stageOptionsListGrid.ActiveRow.Cells[LABEL].Value.ToString());
                buttonTool.SharedProps.Caption = contextDescription.ToString();
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Verifies that the user selected an option so that the context menu event can proceed.
        /// </summary>
        private void stageOptionsListGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // allow spontaneous response to a click of the mouse right button.
            if (e.Button == MouseButtons.Right)
            {
                // Only the right button changes the active row, so the context menu targets the
                // row under the pointer.
                SetActiveRowFromMouseLocation(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Legal values editor 
        /// </summary>
        private void legalValuesEditButton_Click(object sender, System.EventArgs e)
        {
            // itemSelected stays true only while no option row is checked; checked stage rows are
            // not counted here.
            bool itemSelected = true;
            foreach (UltraGridRow stageRow in this.stageOptionsListGrid.Rows)
            {
                foreach (UltraGridRow optionRow in stageRow.ChildBands[0].Rows)
                {
                    if ((bool) optionRow.Cells[SELECT].Value)
                    {
                        //there is at least an option selected
                        itemSelected = false;
                        break;
                    }
                }
                if (!itemSelected)
                {
                    break;
                }
            }

            // if "All Stages" is selected OR none is selected.
            if (allStagesRadioButton.Checked | (itemSelected))
            {

                // Full editing is allowed when the option applies to all stages or no option is
                // checked. Otherwise EditOnly is used, because checked options constrain the
                // values.
                legalValuesEditorControl =
                    new LegalValuesEditorControl((LegalValueCollection) legalValuesTextEditor.Tag, LegalValuesEditorControl.EditMode.FullEdit);
            }
            else
            {
                legalValuesEditorControl =
                    new LegalValuesEditorControl((LegalValueCollection) legalValuesTextEditor.Tag, LegalValuesEditorControl.EditMode.EditOnly);
            }
            // The dialog comes from the injected factory. ButtonClicked validates before the
            // result is accepted, and ShowDialog blocks until it closes.
            CommonEditorDialog dialog =
                commonEditorDialogFactory.CreateCommonEditorDialog(legalValuesEditorControl, legalValuesEditorControl.GetTitle());
            dialog.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(optionsDialog_ButtonClicked);

            dialog.ShowDialog();

        }

        private void legalValuesClearButton_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only when there are values, then empties the collection in
            // place. Clearing the text fires TextChanged, which empties the default-value list.
            LegalValueCollection optionLegalValues = (LegalValueCollection)legalValuesTextEditor.Tag;
            if (optionLegalValues.Count > 0)
            {
                if (Elvizo.ESD.CM.MessageBox.Show(DataflowOptions.EditorAreYouSureMsg, this.TITLE, MessageButtons.YesNo,
                                    MessageIcon.Question) == MessageResult.Yes)
                {
                    optionLegalValues.Clear();
                    legalValuesTextEditor.Text = "";
                }
            }
        }

        private void optionsDialog_ButtonClicked(object sender, CommonEditorEventArg e)
        {
            // Only OK is handled; any other button leaves the Tag and text unchanged.
            if (e.ButtonClicked == EditorResult.OK)
            {
                if (legalValuesEditorControl.ValidateLegalValues())
                {
                    this.legalValuesEditorControl.Save();
                    // The Tag is replaced with the editor's collection, and the new text fires
                    // TextChanged to refresh the defaults.
                    this.legalValuesTextEditor.Tag = this.legalValuesEditorControl.legalValues;
                    this.legalValuesTextEditor.Text = this.legalValuesEditorControl.legalValues.ToDisplay();
                }
                else
                {
                    // Invalid values set Cancel so the OK is not accepted.
                    e.Cancel = true;
                }
            }
        }

        private void selectedStagesRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // The grid is usable only in selected-stages mode; events from a radio button being
            // unchecked are ignored, because the other button's handler runs.
            if (selectedStagesRadioButton.Checked)
            {
                stageOptionsListGrid.Enabled = true;
                messageGroupLabel.Text = DataflowOptions.EnableMessageHeader;
            }
        }

        private void allStagesRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // All-stages mode disables the grid, but the checks it holds are kept; Save ignores
            // them in this mode.
            if (allStagesRadioButton.Checked)
            {
                stageOptionsListGrid.Enabled = false;
                messageGroupLabel.Text = DataflowOptions.DisableMessageHeader;
            }
        }

        /// <summary>
        /// Event that occur when checking or un-checking a grid option
        /// </summary>
        private void stageOptionsListGrid_CellChange(object sender, CellEventArgs e)
        {
            // The handler treats cell.Value as the state before the click and writes the toggled
            // value itself: true becomes false and false becomes true.
            UltraGridCell cell = e.Cell;
            if (cell != null)
            {
                if (cell.Column.Key == SELECT)
                {
                    // Stage row is being changed
                    if (cell.Row.Band.Key == STAGES)
                    {
                        // Checking a stage targets the whole stage, so its options are unchecked
                        // and locked to NoEdit; unchecking the stage makes them editable again.
                        UltraGridRow row = cell.Row;
                        if ((bool) cell.Value)
                        {
                            cell.Value = "false";
                            foreach (UltraGridRow optionRow in row.ChildBands[0].Rows)
                            {
                                optionRow.Activation = Activation.AllowEdit;
                            }
                        }
                        else
                        {
                            cell.Value = "true";
                            // It was set true, so disallow any other selection
                            foreach (UltraGridRow optionRow in row.ChildBands[0].Rows)
                            {
                                optionRow.Cells[SELECT].Value = "false";
                                optionRow.Activation = Activation.NoEdit;
                            }
                        }
                        stageOptionsListGrid.Update();
                    }
                        // Option being changed
                    else
                    {
                        // Checking an option goes through SetOptionSelection and is reverted to
                        // false when rejected.
                        if (!(bool) cell.Value)
                        {
                            if (!SetOptionSelection(cell.Row))
                            {
                                cell.Value = "false";
                            }
                        }
                        else
                        {
                            // Unchecking an option recomputes the working legal values from the
                            // options still checked.
                            cell.Value = "false";
                            GetValidLegalValues((LegalValueCollection)legalValuesTextEditor.Tag);
                            this.legalValuesTextEditor.Text = ((LegalValueCollection)
                                                               legalValuesTextEditor.Tag).ToDisplay();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the label is still empty after the name has been edited, the label takes the name.
        /// </summary>
        private void optionNameTextEditor_AfterExitEditMode(object sender, EventArgs e)
        {
            if (optionLabelTextEditor.Text == "")
            {
                optionLabelTextEditor.Text = optionNameTextEditor.Text;
            }
        }

        #endregion

        /// <summary>
        /// Returns this control
        /// </summary>
        public Elvizo.ESD.Controls.UserControl GetUserControl()
        {
            // Part of IOptionControl; the host shows this control directly.
            return this;
        }

        /// <summary>
        /// Returns the title of the editor
        /// </summary>
        public string GetTitle()
        {
            return TITLE;
        }

        /// <summary>
        /// The help topic of this control
        /// </summary>
        public string Topic
        {
            get { return "1029"; }
        }


        /// <summary>
        /// Draws the options band's column headers once, at the top of the grid's row/column
        /// region, since both bands hide their own headers. Row/column intersection elements get a
        /// band-header element for band 1, and band-header elements get one header element per
        /// visible column. The first row's RowSpacingBefore, set to GetHeadersHeight, keeps rows
        /// below the drawn header.
        /// </summary>
        private class Single_Column_Header_At_Top_Creation_Filter : IUIElementCreationFilter
        {
            internal Single_Column_Header_At_Top_Creation_Filter(UltraGridBase grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Height of the first visible band 1 column header in the active column scroll region;
            /// band 1 must have a visible column.
            /// </summary>
            internal int GetHeadersHeight()
            {
                // return the actual height of the grid's header
                return this.grid.DisplayLayout.Bands[1].GetFirstVisibleCol(this.grid.ActiveColScrollRegion, true).Header.Height;
            }

            /// <summary>
            /// Lays out headers left to right from the parent's X using each column's extent, and
            /// widens the first one by the row-selector width. Example: with extents 45, 153, 124
            /// and 317 from X=0 and no selectors, the headers start at 0, 45, 198 and 322. Hidden
            /// Name and Description are skipped by the visible-column walk.
            /// </summary>
            private void AddBandHeaders(BandHeadersUIElement parent)
            {
                ColScrollRegion scrollRegion = (ColScrollRegion)parent.GetContext(typeof(ColScrollRegion));
                UltraGridColumn col = parent.Band.GetFirstVisibleCol(scrollRegion, true);
                int scrollPosition = scrollRegion.Position;
                Rectangle colRect = parent.Rect;
                int nextX = colRect.X;

                bool firstCol = true;

                while (col != null)
                {
                    HeaderUIElement element = new GridHeaderUIElement(parent, col.Header);
                    Rectangle headerRect = new Rectangle(nextX, colRect.Y, col.Extent, colRect.Height);

                    int rowSelectorWidth = parent.Band.RowSelectorWidthResolved;

                    if (firstCol)
                        headerRect.Width += rowSelectorWidth;

                    firstCol = false;

                    nextX = headerRect.Right;

                    // Non-fixed headers are shifted left by the scroll position and inserted at
                    // the front of the child list; fixed headers stay in place and are appended.
                    bool isFixed = false;

                    if (col.Layout.UseFixedHeaders)
                    {
                        isFixed = col.Header.Fixed;

                        if (!isFixed)
                            headerRect.X -= scrollPosition;
                    }

                    element.Rect = headerRect;

                    if (isFixed)
                        parent.ChildElements.Add(element);
                    else
                        parent.ChildElements.Insert(0, element);

                    col = col.GetRelatedVisibleColumn(VisibleRelation.Next);
                }
            }

            /// <summary>
            /// Handles intersection elements and band-header elements; every other element keeps
            /// the grid's default children.
            /// </summary>
            public void AfterCreateChildElements(UIElement parent)
            {
                if (parent is RowColRegionIntersectionUIElement)
                {
                    RowColRegionIntersectionUIElement intersectionElement = (RowColRegionIntersectionUIElement)parent;

                    RowScrollRegion rsr = intersectionElement.RowScrollRegion;
                    ColScrollRegion csr = intersectionElement.ColScrollRegion;
                    UltraGridBand band = csr.Layout.Bands[1];

                    // If this is a printing layout then we need to scan the
                    // rows collection to find the one that parents the
                    // corresponding child row collection
                    //
                    RowsCollection rows = this.grid.Rows;

                    // In a print layout the rows collection is found by climbing from the first
                    // visible row to the root collection; with no visible rows it is null.
                    if (band.Layout.IsPrintLayout)
                    {
                        if (rsr.VisibleRows.Count > 0)
                        {
                            rows = rsr.VisibleRows[0].Row.ParentCollection;

                            while (rows.ParentRow != null)
                                rows = rows.ParentRow.ParentCollection;
                        }
                        else
                            rows = null;
                    }

                    BandHeadersUIElement headers2 = new BandHeadersUIElement(parent, band, false, rows);

                    // The header's X starts one pixel past band 1's row-selector origin, moves
                    // with horizontal scrolling unless headers are fixed, and is shifted back by
                    // one pixel in the rectangle.
                    int labelX = 1 + band.GetOrigin(BandOrigin.RowSelector);

                    if (!band.Layout.UseFixedHeaders)
                        labelX -= csr.Position;

                    // Take the height from GetHeadersHeight() because this can be called
                    // before the grid gets painted, so the header isn't correctly positioned.
                    //
                    Rectangle extentRect = new Rectangle(labelX + parent.Rect.X - 1, parent.Rect.Y, band.GetExtent(BandOrigin.RowSelector), this.GetHeadersHeight());

                    headers2.Rect = extentRect;
                    parent.ChildElements.Add(headers2);

                    // The intersection element is finished here, so the band-header check below is
                    // not reached for it.
                    return;
                }

                if (parent is BandHeadersUIElement)
                    this.AddBandHeaders(parent as BandHeadersUIElement);
            }

            public bool BeforeCreateChildElements(UIElement parent)
            {
                // Returning false lets the grid create its default child elements;
                // AfterCreateChildElements then adds to them.
                return false;
            }

            private readonly UltraGridBase grid;

            /// <summary>
            /// Header element whose PrimaryContext is set to the column header passed in, tying
            /// each drawn header to its column.
            /// </summary>
            private class GridHeaderUIElement : HeaderUIElement
            {
                internal GridHeaderUIElement(UIElement parent, HeaderBase context)
                    : base(parent)
                {
                    this.PrimaryContext = context;
                }
            }
        }

    }

}

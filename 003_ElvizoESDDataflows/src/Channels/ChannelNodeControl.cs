/*
 * Shows a channel node's field renames as a grid that pairs each downstream field with the
 * upstream field feeding it, with both type names, and writes the user's choices back to a
 * ChannelNodeModel. LoadData keeps the model and fills a DataTable from its RenameList, looking up
 * types in the model's upstream and downstream field lists; the grid is bound to that table. Grid
 * events rebuild the field chooser lists, refill the type columns, keep the model's TypeChangeList
 * in step, recolor rows and mark type mismatches as row errors. SaveData rewrites RenameList and
 * sets HasWarnings and HasErrors from the table. Type cells with a button open either a type
 * details dialog or a format and locale dialog that edits a TypeChangeList entry in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elvizo.ESD.Controls;
using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Options;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.Dataflows.TypeConversion;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Spring.Context;
using Spring.Objects.Factory;
using UserControl = Elvizo.ESD.Controls.UserControl;
using Resources = Elvizo.ESD.Dataflows.Properties.Resources;

namespace Elvizo.ESD.Dataflows.Channels
{
	/// <summary>
	/// Summary description for ChannelNodeControl.
	/// </summary>
	[HelpTopic]
	public class ChannelNodeControl : UserControl, IHelpTopic
	{
		/// <summary>
		/// The keys name the seven DataTable columns, and the same strings serve as grid column
		/// keys because the grid is bound to the table. The add order in InitializeTable puts the
		/// upstream field name at index 0 and its type name at index 1, and several handlers reach
		/// these columns by index.
		/// </summary>
		private const string upStreamFieldsKey = "upStreamFields";
		private const string downStreamFieldsKey = "downStreamFields";
		private const string upStreamTypeNameKey = "upStreamTypeName";
		private const string downStreamTypeNameKey = "downStreamTypeName";
		private const string upStreamTypeValueKey = "upStreamTypeValueKey";
		private const string downStreamTypeValueKey = "downStreamTypeValueKey";
		private const string upStreamFieldsUndefinedKey = "upStreamFieldsUndefined";
		/// <summary>
		/// Set by LoadData and SaveData, and cleared in Dispose.
		/// </summary>
		private ChannelNodeModel myModel;
		private CommonEditorDialogFactory dialogFactory;
		private bool readOnly = false;
		/// <summary>
		/// Snapshots of the model's field lists taken in LoadFields; the grid handlers and chooser
		/// lists read them, so they rely on LoadData having loaded at least one rename.
		/// </summary>
		private List<IField> upStreamFields;
		private List<IField> downStreamFields;
		/// <summary>
		/// Backing store for the grid, one row per FieldRename.
		/// </summary>
		private DataTable table;
		/// <summary>
		/// Set after any cell update and after OK in the format dialog; nothing in this class
		/// resets it.
		/// </summary>
		public bool Dirty { get; private set; }
		/// <summary>
		/// The editor the grid gives the upstream type column, kept so InitializeRow can give each
		/// row either this button editor or a plain text editor.
		/// </summary>
		private Component defaultDataTypeEditor;
		private System.ComponentModel.IContainer components = null;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.UltraWinGrid.UltraGrid grid;
		private System.Windows.Forms.Panel noFieldsPanel;
		private Infragistics.Win.Misc.UltraLabel ultraLabel2;
		/// <summary>
		/// InitializeComponent must run first, since InitializeTable binds to the grid it creates.
		/// </summary>
		public ChannelNodeControl()
		{
      InitializeComponent();
			InitializeTable();
		}
		/// <summary>
		/// Write-only; switches editing of column 0, the upstream field name, which is the only
		/// visible column not set to Disabled in grid_InitializeLayout.
		/// </summary>
		public bool ReadOnly
		{
			set
			{
				readOnly = value;
				grid.DisplayLayout.Bands[0].Columns[0].CellActivation = readOnly
					? Activation.Disabled
					: Activation.AllowEdit;
			}
		}
		/// <summary>
		/// True once any row has an error, which grid_InitializeRow sets on a type mismatch.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				return table.HasErrors;
			}
		}

		/// <summary>
		/// The add order fixes the column indexes. The last three columns hold the type objects and
		/// the undefined flag and are hidden in grid_InitializeLayout. Binding here is what raises
		/// InitializeLayout.
		/// </summary>
		private void InitializeTable()
		{
			table = new DataTable("FieldMapping");

			table.Columns.Add(upStreamFieldsKey, typeof(String));
			table.Columns.Add(upStreamTypeNameKey, typeof(String));
			table.Columns.Add(downStreamFieldsKey, typeof(String));
			table.Columns.Add(downStreamTypeNameKey, typeof(String));
			table.Columns.Add(upStreamTypeValueKey, typeof(IFieldType));
			table.Columns.Add(downStreamTypeValueKey, typeof(IFieldType));
			table.Columns.Add(upStreamFieldsUndefinedKey, typeof(bool));
			grid.DataSource = table;
		}

		/// <summary>
		/// Rebuilds RenameList from the table. A row whose upstream and downstream names are equal
		/// adds no entry. For example, the row ("Price", "Cost") adds FieldRename("Price", "Cost"),
		/// while ("Price", "Price") adds nothing.
		/// </summary>
		private void SaveFieldRenames()
		{
			// Save the associations to FieldRenames...
			myModel.RenameList.Clear();
			foreach (DataRow row in table.Rows)
			{
				// do not save empty rows
				if (row[upStreamFieldsKey].ToString() != null ||
						row[upStreamFieldsKey].ToString() != string.Empty)
				{
					// do not save pass-through rename pairs
					if (row[upStreamFieldsKey].ToString() != row[downStreamFieldsKey].ToString())
					{
						myModel.RenameList.Add(new FieldRename(row[upStreamFieldsKey].ToString(),
							row[downStreamFieldsKey].ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Warns when any downstream field has no upstream source, meaning an empty upstream name;
		/// the loop stops at the first such row.
		/// </summary>
		private void CheckMissingFields()
		{
			// Check for DownStream fields are not mapped from UpStream fields
			myModel.HasWarnings = false;
			foreach (DataRow row in table.Rows)
			{
				if (String.IsNullOrEmpty(row[upStreamFieldsKey].ToString()))
				{
					myModel.HasWarnings = true;
					break;
				}
			}
		}

		/// <summary>
		/// Rows come from RenameList, not from the field lists. If the list is empty, the control
		/// shows the panel instead and keeps any field lists from an earlier load.
		/// </summary>
		private void LoadFields()
		{
			List<FieldRename> renamedFields = myModel.RenameList;

			// Clear rows.
			table.Rows.Clear();

			if (renamedFields.Count == 0)
			{
				// No fields to list, hide the grid
				grid.Visible = false;
				noFieldsPanel.Visible = true;
				return;
			}
			else
			{
				grid.Visible = true;
				noFieldsPanel.Visible = false;
			}


			// Retrieve the lists of UpStream and DownStream fields.
			upStreamFields = myModel.UpStreamFields;
			downStreamFields = myModel.DownStreamFields;

			//	Foreach FieldRename, try to find upstream and downstream candidates, build datarow
			foreach (FieldRename fieldRename in renamedFields)
			{
				// Get UpStream field...
				IField upField = upStreamFields.Find(field => field.Name == fieldRename.OriginalName);
				string upStreamTypeName = string.Empty;
				object upStreamFieldType = null;
				if (upField != null)
				{
					upStreamTypeName = FieldHelper.GetTypeName(upField.FieldType);
					upStreamFieldType = upField.FieldType;
				}

				// Get DownStream field...
				IField downField = downStreamFields.Find(field => field.Name == fieldRename.NewName);
				string downStreamTypeName = string.Empty;
				object downStreamFieldType = null;
				if (downField != null)
				{
					downStreamTypeName = FieldHelper.GetTypeName(downField.FieldType);
					downStreamFieldType = downField.FieldType;
				}

				// The array order must match the column order set in InitializeTable.
				table.Rows.Add(new object[] { fieldRename.OriginalName,
					upStreamTypeName, fieldRename.NewName, downStreamTypeName, upStreamFieldType,
					downStreamFieldType, (upStreamFieldType == null) });
			}

			// Set color coding
			foreach (UltraGridRow row in grid.Rows)
			{
				// Coloring runs after all rows exist, because it reads the grid rows built from
				// the table.
				SetColorCodingForDiff(row);
			}
			grid.DataSource = table;
			return;
		}

		private void LoadFieldChooserList()
		{
			if (grid.ActiveRow != null && grid.ActiveRow.ListObject != null)
			{
				// Get upStream field data type
				string dataType11 = grid.ActiveRow.Cells[upStreamTypeNameKey].Value as String;
				// Load UpStream List 
				grid.DisplayLayout.ValueLists[0].ValueListItems.Clear();
				grid.DisplayLayout.ValueLists[0].ValueListItems.Add(null, "<none>");

				// Load DownStream List
				grid.DisplayLayout.ValueLists[1].ValueListItems.Clear();

				// First, get the data type from the downstream column
				string fieldName = grid.ActiveRow.Cells[downStreamFieldsKey].Value as String;
				string dataType = grid.ActiveRow.Cells[downStreamTypeNameKey].Value as String;
				// fieldType stays null when the row lacks a downstream name or type name, or when
				// no downstream field has that name.
				IFieldType fieldType = null;
				foreach (IField field in downStreamFields)
				{
					if (!string.IsNullOrEmpty(dataType) && !string.IsNullOrEmpty(fieldName) && fieldName.Equals(field.Name))
					{
						fieldType = field.FieldType;
						break;
					}
				}

				// Next, add upstream fields that match or can be converted to the downstream type
				foreach (IField field in upStreamFields)
				{
					bool typeMatched = false;
					if (dataType11 != null)
					{
						typeMatched = FieldHelper.IsTypeMatched(field.FieldType, fieldType, dataType11);
					}
					bool typeConvertable = FieldHelper.IsTypeConvertable(field.FieldType, fieldType);
					if (typeMatched || typeConvertable)
					{
						grid.DisplayLayout.ValueLists[0].ValueListItems.Add(field.Name, field.Name);
						grid.DisplayLayout.ValueLists[1].ValueListItems.Add(field.Name, field.Name);
					}
				}
			}
		}

		/// <summary>
		/// Reports whether a row already uses originalName as its upstream source while its
		/// downstream name differs from the value in column index 1.
		/// </summary>
		private bool IsOriginalNameUsed(String originalName)
		{
			bool renameRowExist = false;
			// Check to see if newly added field name has been used on existing field mapping:
			foreach (DataRow row in table.Rows)
			{
				if (row[upStreamFieldsKey].ToString() == originalName && row[downStreamFieldsKey].ToString() != row[1].ToString())
				{
					renameRowExist = true;
					break;
				}
			}
			return renameRowExist;
		}

		private void SetColorCodingForDiff(UltraGridRow row)
		{
			if (string.IsNullOrEmpty(row.Cells[upStreamFieldsKey].Value.ToString()) || row.Cells[upStreamFieldsKey].Value.ToString() == "<none>")
			{
				row.Cells[downStreamFieldsKey].Appearance.ForeColor = Color.FromKnownColor(KnownColor.Gray);
				row.Cells[downStreamTypeNameKey].Appearance.ForeColor = Color.FromKnownColor(KnownColor.Gray);
			}
			else
			{
				row.Cells[downStreamFieldsKey].Appearance.ForeColor = row.Cells[upStreamFieldsKey].Value.ToString() == row.Cells[downStreamFieldsKey].Value.ToString()
					? Color.FromKnownColor(KnownColor.WindowText)
					: Color.FromKnownColor(KnownColor.Green);
				row.Cells[downStreamTypeNameKey].Appearance.ForeColor = row.Cells[upStreamTypeNameKey].Value.ToString() == row.Cells[downStreamTypeNameKey].Value.ToString()
					? Color.FromKnownColor(KnownColor.WindowText)
					: Color.FromKnownColor(KnownColor.Green);
			}
			// Red marks an upstream name that is not an existing upstream field.
			row.Cells[upStreamFieldsKey].Appearance.ForeColor = Convert.ToBoolean(row.Cells[upStreamFieldsUndefinedKey].Value)
				? Color.FromKnownColor(KnownColor.Red)
				: Color.FromKnownColor(KnownColor.WindowText);
		}

		/// <summary>
		/// After any edit, every row is re-evaluated, not only the edited one. Each row gets its
		/// type columns refilled, its undefined flag reset and its TypeChangeList entry rebuilt,
		/// then it is recolored; finally Dirty is set.
		/// </summary>
		private void grid_AfterCellUpdate(object sender, CellEventArgs e)
		{
			foreach (UltraGridRow row in grid.Rows)
			{
				DataRow tableRow = table.Rows[row.ListIndex];

				// Check to see if either the upstream or downstream field has been removed and added a new 
				// column...
				string value = tableRow[upStreamFieldsKey].ToString();

				if (value == null &&
						FieldHelper.ContainsName(upStreamFields, tableRow[downStreamFieldsKey].ToString()) &&
						!IsOriginalNameUsed(tableRow[downStreamFieldsKey].ToString()))
				{
					tableRow[upStreamFieldsKey] = tableRow[downStreamFieldsKey].ToString();
					row.Cells[upStreamFieldsKey].Appearance.ForeColor = Color.FromKnownColor(KnownColor.ControlDark);
				}

				// Set upstream field type...
				IField upField = FieldHelper.FindFieldInList(tableRow[upStreamFieldsKey].ToString(), upStreamFields);
				if (upField != null)
				{
					tableRow[upStreamTypeNameKey] = FieldHelper.GetTypeName(upField.FieldType);
					tableRow[upStreamTypeValueKey] = upField.FieldType;
					tableRow[upStreamFieldsUndefinedKey] = false;
				}
				else if (String.IsNullOrEmpty(tableRow[upStreamFieldsKey].ToString()))
				{
					tableRow[upStreamTypeNameKey] = String.Empty;
					tableRow[upStreamTypeValueKey] = null;
					tableRow[upStreamFieldsUndefinedKey] = true;
				}

				// Set downstream type...
				IField downStreamField = FieldHelper.FindFieldInList(tableRow[downStreamFieldsKey].ToString(), downStreamFields);
				if (downStreamField != null)
				{
					tableRow[downStreamTypeNameKey] = FieldHelper.GetTypeName(downStreamField.FieldType);
					tableRow[downStreamTypeValueKey] = downStreamField.FieldType;
				}
				else if (String.IsNullOrEmpty(tableRow[downStreamFieldsKey].ToString()))
				{
					tableRow[downStreamTypeNameKey] = String.Empty;
					tableRow[downStreamTypeValueKey] = null;
				}
				
				// update type change list
				if (downStreamField != null)
				{
					// remove all the matched fields
					var previousChange = myModel.TypeChangeList.Find(t => t.FieldName == downStreamField.Name);
					myModel.TypeChangeList.RemoveAll(t => t.FieldName == downStreamField.Name);
					// check to see if we need to add any fields
					if (upField != null)
					{
						var upType = upField.FieldType;
						var downType = downStreamField.FieldType;
						// An entry exists only when one side is a string and FieldHelper calls the
						// other side formattable.
						if ((FieldHelper.IsFormattable(upType) && downType.Name == "string") ||
						    (FieldHelper.IsFormattable(downType) && upType.Name == "string"))
						{
							if (previousChange != null && previousChange.FromType == upType.Name && previousChange.ToType == downType.Name)
							{
								myModel.TypeChangeList.Add(previousChange);
							}
							else
							{
								myModel.TypeChangeList.Add(new FieldTypeChange { FieldName = downStreamField.Name, 
									FromType = upType.Name, ToType = downType.Name });
							}
						}
					}
				}

				SetColorCodingForDiff(row);
			}

			Dirty = true;
		}

		private void grid_BeforeCellActivate(object sender, CancelableCellEventArgs e)
		{
			//Reload the lists so the downstream list compares against the upstream...
			LoadFieldChooserList();

			//get the current row...
			DataRow row = table.Rows[e.Cell.Row.ListIndex];

			//Check to see if the row is an unnamed downstream column and if so set the enum....
			if (FieldHelper.ContainsName(upStreamFields, row[1].ToString()))
			{
				grid.DisplayLayout.Bands[0].Columns[0].ValueList = grid.DisplayLayout.ValueLists[1];
			}
			else
			{
				grid.DisplayLayout.Bands[0].Columns[0].ValueList = grid.DisplayLayout.ValueLists[0];
			}
		}

		private void grid_CellListSelect(object sender, CellEventArgs e)
		{
			// Commits the row to its DataRow as soon as an item is picked, so AfterCellUpdate runs
			// at once.
			e.Cell.Row.Update();
		}

		/// <summary>
		/// An upstream field feeds at most one row: any row already holding the new value in column
		/// 0 is emptied first. For example, picking "Price" in row 2 while row 1 uses "Price"
		/// clears row 1's upstream name.
		/// </summary>
		private void grid_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
		{
			// Make sure no two rows are translated from same upstream field
			//catch duplicate rename names...
			foreach (UltraGridRow row in grid.Rows)
			{
				DataRow dataRow = table.Rows[row.ListIndex];
				if (dataRow[0].ToString() == e.NewValue.ToString())
				{
					dataRow[0] = null;
				}

				// Set color back for rows whose upStreamFields is not bold
				var cell = e.Cell;
				// Rows whose column 1 equals the cell's current value and whose column 0 is empty
				// get that value back in column 0, painted dark.
				if (cell != null && cell.Value != null &&
					dataRow[1].ToString() == cell.Value.ToString() && dataRow[0].ToString() == string.Empty)
				{
					dataRow[0] = cell.Value.ToString();
					row.Cells[0].Appearance.ForeColor = Color.FromKnownColor(KnownColor.ControlDark);
				}
			}
		}

		private void grid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
		}

		/// <summary>
		/// Runs when the table is bound. Errors show as red cells on light yellow rows. The name
		/// columns get a quarter of the grid width each. The type columns become disabled
		/// edit-button cells, the downstream name is disabled, and the three helper columns are
		/// hidden.
		/// </summary>
		private void grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Set some properties
			UltraGridOverride gridOverride = e.Layout.Override;
			gridOverride.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
			gridOverride.DataErrorCellAppearance.ForeColor = Color.Red;
			gridOverride.DataErrorRowAppearance.BackColor = Color.LightYellow;

			UltraGridBand band = e.Layout.Bands[0];

			// Set the properties on the Upstream Field Column
			UltraGridColumn upStreamFieldsColumn = band.Columns[upStreamFieldsKey];
			upStreamFieldsColumn.Width = grid.Width / 4;
			upStreamFieldsColumn.Header.Caption = Resources.UpStreamFieldsCaption;

			//Set the properties on the Upstream Field Data Type Column
			UltraGridColumn upStreamDataTypeColumn = band.Columns[upStreamTypeNameKey];
			upStreamDataTypeColumn.Header.Caption = Resources.UpStreamFieldTypeCaption;
			upStreamDataTypeColumn.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.OnMouseEnter;
			upStreamDataTypeColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
			upStreamDataTypeColumn.CellActivation = Activation.Disabled;
			// Captured here, before grid_InitializeRow replaces editors per row.
			this.defaultDataTypeEditor = upStreamDataTypeColumn.EditorComponent;

			//Set the properties on the Downstream field column
			UltraGridColumn downStreamFieldsColumn = band.Columns[downStreamFieldsKey];
			downStreamFieldsColumn.Width = grid.Width / 4;
			downStreamFieldsColumn.Header.Caption = Resources.DownStreamFieldsCaption;
			downStreamFieldsColumn.CellActivation = Activation.Disabled;

			//Set the properties on the Downstream field Data Type column...
			UltraGridColumn downStreamDataTypeColumn = band.Columns[downStreamTypeNameKey];
			downStreamDataTypeColumn.Header.Caption = Resources.DownStreamFieldTypeCaption;
			downStreamDataTypeColumn.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.OnMouseEnter;
			downStreamDataTypeColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
			downStreamDataTypeColumn.CellActivation = Activation.Disabled;

			//Hide the type value key columns
			band.Columns[downStreamTypeValueKey].Hidden = true;
			band.Columns[upStreamTypeValueKey].Hidden = true;
			band.Columns[upStreamFieldsUndefinedKey].Hidden = true;
		}

		/// <summary>
		/// For each row, this picks the type cell editors and sets or clears the type mismatch
		/// error that HasErrors reports.
		/// </summary>
		private void grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Set Type editor -- only Switch editors for complicated types
			string fromField = e.Row.Cells[upStreamFieldsKey].Value.ToString();
			string toField = e.Row.Cells[downStreamFieldsKey].Value.ToString();
			string downStreamTypeName = e.Row.Cells[downStreamTypeNameKey].Value.ToString();

			IField upStreamField = upStreamFields.Find(delegate(IField field1)
			{
				return field1.Name == fromField;
			});

			IField downStreamField = downStreamFields.Find(delegate(IField field2)
			{
				return field2.Name == toField;
			});

			e.Row.Cells[upStreamTypeNameKey].EditorComponent = DisplayDataTypeButton(upStreamField, downStreamField)
				? this.defaultDataTypeEditor
				: new UltraTextEditor();

			e.Row.Cells[downStreamTypeNameKey].EditorComponent = DisplayDataTypeButton(downStreamField, upStreamField)
				? this.defaultDataTypeEditor
				: new UltraTextEditor();

			//Check for type mismatch error
			DataRowView dataRowView = (DataRowView)e.Row.ListObject;
			// A row with no bound DataRowView has nothing to mark.
			if (dataRowView == null)
			{
				return;
			}
			// Clears earlier errors so a fixed mismatch stops counting.
			dataRowView.Row.ClearErrors();

			if (upStreamField != null && downStreamField != null)
			{
				string errorString = "";
				bool typeMatched = FieldHelper.IsTypeMatched(upStreamField.FieldType, downStreamField.FieldType, downStreamTypeName);
				bool typeConvertable = FieldHelper.IsTypeConvertable(upStreamField.FieldType, downStreamField.FieldType);
				if (!typeMatched && !typeConvertable)
				{
					errorString = Resources.FieldMismatchError;
				}
				// An empty string leaves the column without an error.
				dataRowView.Row.SetColumnError(downStreamTypeNameKey, errorString);
			}
		}

		/// <summary>
		/// A button shows only when both fields exist and the field's type is complex, or is
		/// formattable while the other side is a string. For example, a date upstream field paired
		/// with a string downstream field gets a button on the upstream type cell.
		/// </summary>
		private bool DisplayDataTypeButton(IField field, IField associatedUpDownField)
		{
			if (field == null || associatedUpDownField == null)
			{
				return false;
			}

			return FieldHelper.IsComplicatedType(field.FieldType) ||
			(FieldHelper.IsFormattable(field.FieldType) && FieldHelper.IsString(associatedUpDownField.FieldType));
		}

		/// <summary>
		/// A cell with no type does nothing. Complex types open the details dialog. Other types
		/// open the format options of the TypeChangeList entry for the row's downstream field.
		/// </summary>
		private void grid_ClickCellButton(object sender, CellEventArgs e)
		{
			// Determine which type to show and which controls to show
			var fieldType = (e.Cell.Column.Key == downStreamTypeNameKey)
				? e.Cell.Row.Cells[downStreamTypeValueKey].Value as IFieldType
				: e.Cell.Row.Cells[upStreamTypeValueKey].Value as IFieldType;
			if (fieldType == null)
			{
				return;
			}
			if (FieldHelper.IsComplicatedType(fieldType))
			{
				// Show the data type details control...
				ShowDataTypeDetailsControl(fieldType);
			}
			else
			{
				var fieldName = e.Cell.Row.Cells[downStreamFieldsKey].Value.ToString();
				var fieldTypeChange = myModel.TypeChangeList.First(t => t.FieldName == fieldName);
				ShowDateTimeFormatControl(fieldTypeChange);
			}
		}

		/// <summary>
		/// Resolved once from the Spring context in the "spring/context" config section. If that
		/// section is absent, the factory stays null and is looked up again on the next access.
		/// </summary>
		private CommonEditorDialogFactory DialogFactory
		{
			get
			{
				if (dialogFactory == null)
				{
					IApplicationContext context = ConfigurationManager.GetSection("spring/context") as IApplicationContext;
					if (context != null)
					{
						dialogFactory = context.GetObject("CommonEditorDialogFactory") as CommonEditorDialogFactory;
					}
				}

				return dialogFactory;
			}
		}

		/// <summary>
		/// Modal with only an OK button; the result is not read.
		/// </summary>
		private void ShowDataTypeDetailsControl(IFieldType fieldType)
		{
			DataTypeDetailsControl dataTypeDetailsEditor = new DataTypeDetailsControl(fieldType);

			CommonEditorDialog dialog = DialogFactory.CreateCommonEditorDialog(dataTypeDetailsEditor,
				Resources.TypeDetailsTitle, EditorButtons.OK);

			dialog.ShowDialog();
		}

		/// <summary>
		/// Edits fieldTypeChange in place, and that object is the one held in TypeChangeList, so
		/// the model sees the change. Only OK applies it: defaults clear the pattern and locale,
		/// otherwise the editor's values are copied.
		/// </summary>
		private void ShowDateTimeFormatControl(FieldTypeChange fieldTypeChange)
		{
			var dataTypeFormatEditor = CreateDataTypeFormatEditor(fieldTypeChange);
			var dataTypeFormatDialog = CreateDataTypeFormatDialog(dataTypeFormatEditor);
			var result = dataTypeFormatDialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				Dirty = true;
				if (dataTypeFormatEditor.UseDefaults)
				{
					fieldTypeChange.Pattern = null;
					fieldTypeChange.Locale = null;
				}
				else
				{
					fieldTypeChange.Pattern = dataTypeFormatEditor.Pattern;
					fieldTypeChange.Locale = dataTypeFormatEditor.SelectedLocale;
				}
			}
		}

		private CommonEditorDialog CreateDataTypeFormatDialog(DataTypeFormatEditorOverride dataTypeFormatEditor)
		{
			var dataTypeFormatDialog = DialogFactory.CreateCommonEditorDialog(dataTypeFormatEditor,
				Resources.TypeConversionOptionsCaption, EditorButtons.OK | EditorButtons.Cancel);

			// The handler lets OK be vetoed before the dialog closes.
			dataTypeFormatDialog.ButtonClicked += DataTypeFormatDialogButtonClicked;
			return dataTypeFormatDialog;
		}

		/// <summary>
		/// On OK, an invalid editor shows its validation message and cancels, keeping the dialog
		/// open; other buttons pass through.
		/// </summary>
		private void DataTypeFormatDialogButtonClicked(object sender, CommonEditorEventArg e)
		{
			var commonEditorDialog = (CommonEditorDialog) sender;
            if (e.ButtonClicked == EditorResult.OK)
			{
				var dataTypeFormatEditor = (DataTypeFormatEditorOverride) commonEditorDialog.PrimaryControl;
				IValidationResult result = dataTypeFormatEditor.ValidationResult;
				if (!result.Valid)
				{
					Elvizo.ESD.CM.MessageBox.Show(result, DataflowOptions.InvalidTypeConversionOptionsTitle);
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// The edit mode comes from the first type name found on either side, checked in the order
		/// date, time, datetime, integer, long, float, double, bigdecimal. For example, string to
		/// datetime fails the date and time checks and gets DateTime. If no name matches, the
		/// editor keeps its default mode. UseDefaults is on exactly when no locale is stored.
		/// </summary>
		private DataTypeFormatEditorOverride CreateDataTypeFormatEditor(FieldTypeChange fieldTypeChange)
		{
			var dataTypeFormatEditor = new DataTypeFormatEditorOverride();
			dataTypeFormatEditor.Initialize(new LocaleServiceImpl(), new SystemTypeConversionOptionsImpl(),
				new DataflowTypeConversionOptionsImpl(ActiveDataflow.Instance), new HorizontalAlignAdjustmentImpl());

			if (fieldTypeChange.FromType == "date" || fieldTypeChange.ToType == "date")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Date;
			}
			else if (fieldTypeChange.FromType == "time" || fieldTypeChange.ToType == "time")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Time;
			}
			else if (fieldTypeChange.FromType == "datetime" || fieldTypeChange.ToType == "datetime")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.DateTime;
			}
			else if (fieldTypeChange.FromType == "integer" || fieldTypeChange.ToType == "integer")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Integer;
			}
			else if (fieldTypeChange.FromType == "long" || fieldTypeChange.ToType == "long")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Long;
			}
			else if (fieldTypeChange.FromType == "float" || fieldTypeChange.ToType == "float")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Float;
			}
			else if (fieldTypeChange.FromType == "double" || fieldTypeChange.ToType == "double")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.Double;
			}
			else if (fieldTypeChange.FromType == "bigdecimal" || fieldTypeChange.ToType == "bigdecimal")
			{
				dataTypeFormatEditor.EditMode = DataTypeFormatEditorMode.BigDecimal;
			}

			dataTypeFormatEditor.UseDefaults = (fieldTypeChange.Locale == null);
			dataTypeFormatEditor.SelectedLocale = fieldTypeChange.Locale;
			dataTypeFormatEditor.Pattern = fieldTypeChange.Pattern;
            dataTypeFormatEditor.Padding = new Padding {Top = 15, Left = 15};
			return dataTypeFormatEditor;
		}

		public String Topic
		{
			// Help page returned for IHelpTopic.
			get { return @"Renaming_Fields.html"; }
		}

		/// <summary>
		/// Must come before grid interaction, since LoadFields fills the field lists the handlers
		/// use.
		/// </summary>
		public void LoadData(ChannelNodeModel model)
		{
			myModel = model;
			LoadFields();
		}

		/// <summary>
		/// Renames are written before warnings are checked; errors come from the table rows. The
		/// model passed in replaces the loaded one, so the result goes to this model.
		/// </summary>
		public void SaveData(ChannelNodeModel model)
		{
			myModel = model;
			SaveFieldRenames();
			CheckMissingFields();
			myModel.HasErrors = HasErrors;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The model reference is dropped whether or not disposing is true.
			myModel = null;
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// ValueLists 0 and 1 created here are the chooser lists addressed by index elsewhere.
		/// UpdateMode commits on cell change or focus loss, and the event wiring below connects
		/// every grid handler in this class.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelNodeControl));
			Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(28343766);
			Infragistics.Win.ValueList valueList2 = new Infragistics.Win.ValueList(22618563);
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.grid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.noFieldsPanel = new System.Windows.Forms.Panel();
			this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.noFieldsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraLabel1
			// 
			resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
			this.ultraLabel1.Name = "ultraLabel1";
			// 
			// grid
			// 
			resources.ApplyResources(this.grid, "grid");
			this.grid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this.grid.DisplayLayout.EmptyRowSettings.Style = Infragistics.Win.UltraWinGrid.EmptyRowStyle.AlignWithDataRows;
			this.grid.DisplayLayout.MaxRowScrollRegions = 1;
			this.grid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			this.grid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			valueList1.DisplayStyle = Infragistics.Win.ValueListDisplayStyle.DisplayText;
			valueList1.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			valueList2.DisplayStyle = Infragistics.Win.ValueListDisplayStyle.DisplayText;
			valueList2.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.grid.DisplayLayout.ValueLists.AddRange(new Infragistics.Win.ValueList[] {
				valueList1,
				valueList2});
			this.grid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.grid.Name = "grid";
			this.grid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
			this.grid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.grid_AfterCellUpdate);
			this.grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.grid_InitializeLayout);
			this.grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.grid_InitializeRow);
			this.grid.CellListSelect += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.grid_CellListSelect);
			this.grid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.grid_ClickCellButton);
			this.grid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grid_AfterSelectChange);
			this.grid.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.grid_BeforeCellActivate);
			this.grid.BeforeCellUpdate += new Infragistics.Win.UltraWinGrid.BeforeCellUpdateEventHandler(this.grid_BeforeCellUpdate);
			// 
			// noFieldsPanel
			// 
			resources.ApplyResources(this.noFieldsPanel, "noFieldsPanel");
			this.noFieldsPanel.Controls.Add(this.ultraLabel2);
			this.noFieldsPanel.Name = "noFieldsPanel";
			// 
			// ultraLabel2
			// 
			resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
			resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
			appearance1.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(appearance1, "appearance1");
			appearance1.ForceApplyResources = "FontData|";
			this.ultraLabel2.Appearance = appearance1;
			this.ultraLabel2.Name = "ultraLabel2";
			// 
			// ChannelNodeControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.grid);
			this.Controls.Add(this.noFieldsPanel);
			this.MinimumSize = new System.Drawing.Size(680, 352);
			this.Name = "ChannelNodeControl";
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.noFieldsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}

}

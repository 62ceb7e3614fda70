/*
 * Lets a user name a schema data type and list its fields in a grid, where each field's type is
 * picked from a combo box filled from the given types. Setting DataTypeInfo loads a schema into
 * the text box and the grid, and reading it builds a new SchemaFieldType from whatever the grid
 * holds. Assigning Dialog hooks up the OK check. That check first commits the grid edit, then
 * warns and cancels when the type name or any field name is blank, or when a field name repeats
 * regardless of case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.Forms
{
    /// <summary>
    /// Edits a custom (schema) data type: its name and its fields, each with a type chosen from a
    /// list. Shown in a common editor dialog, whose OK it refuses while a name is blank or a
    /// field name repeats.
    /// </summary>
    public class NewDataTypeControl : Elvizo.ESD.Controls.UserControl
    {
        /// <summary>
        /// Serves both as the column Name, which row.Cells[...] uses to find the cell, and as the
        /// header text, so renaming it changes both.
        /// </summary>
        private const string NAME_COLUMN = "Name";
        private const string TYPE_COLUMN = "Type";

        /// <summary>
        /// The same list object passed to the constructor, when one was given. Loading a schema can
        /// append to it.
        /// </summary>
        private readonly List<TypeListInfo> types;
        private readonly System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
        private readonly TextBox nameTextBox = new TextBox();
        private readonly DataGridView fieldsGrid = new DataGridView();
        private CommonEditorDialog dialog;
        /// <summary>
        /// Copied from the loaded TypeListInfo into the one that DataTypeInfo returns. It stays
        /// true until a value is set.
        /// </summary>
        private bool isNew = true;

        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <param name="types">The types the fields can have.</param>
        public NewDataTypeControl(List<TypeListInfo> types)
        {
            // A null list becomes an empty one, which leaves the Type combo box with no choices.
            this.types = types ?? new List<TypeListInfo>();

            nameLabel.Text = "Name:";
            nameLabel.SetBounds(8, 11, 60, 20);
            nameTextBox.SetBounds(72, 8, 300, 20);
            nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            fieldsGrid.SetBounds(8, 38, 364, 180);
            fieldsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            fieldsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            fieldsGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = NAME_COLUMN, HeaderText = NAME_COLUMN });
            DataGridViewComboBoxColumn typeColumn = new DataGridViewComboBoxColumn { Name = TYPE_COLUMN, HeaderText = TYPE_COLUMN };
            // The combo box holds only names. The getter maps a chosen name back to its
            // TypeListInfo by matching the name.
            typeColumn.Items.AddRange(this.types.Select(type => type.Name).ToArray());
            fieldsGrid.Columns.Add(typeColumn);

            Controls.AddRange(new Control[] { nameLabel, nameTextBox, fieldsGrid });
            Size = new System.Drawing.Size(380, 226);
        }

        /// <summary>
        /// The dialog the control is shown in; its OK is checked here.
        /// </summary>
        public CommonEditorDialog Dialog
        {
            get { return dialog; }
            set
            {
                // Unhooks the previous dialog first, so replacing or clearing Dialog never leaves
                // an old dialog running this check.
                if (dialog != null)
                    dialog.ButtonClicked -= OnDialogButtonClicked;
                dialog = value;
                if (dialog != null)
                    dialog.ButtonClicked += OnDialogButtonClicked;
            }
        }

        /// <summary>
        /// The type as edited. Setting it shows the name and fields of its schema.
        /// </summary>
        public TypeListInfo DataTypeInfo
        {
            get
            {
                List<IField> fields = new List<IField>();
                foreach (DataGridViewRow row in fieldsGrid.Rows)
                {
                    // Skips the grid's blank entry row, so that row never adds an empty field.
                    if (row.IsNewRow)
                        continue;
                    string typeName = row.Cells[TYPE_COLUMN].Value as string;
                    // The first type with a matching name wins. A cell left empty, or naming no
                    // known type, gives a field with a null field type.
                    TypeListInfo type = types.FirstOrDefault(info => info.Name == typeName);
                    fields.Add(new Field(CellText(row, NAME_COLUMN), type == null ? null : type.FieldType));
                }
                // The name is trimmed for both the schema and the result, so " Order " becomes
                // "Order".
                string name = nameTextBox.Text.Trim();
                SchemaFieldType schema = new SchemaFieldType { Name = name, Fields = fields.ToArray() };
                return new TypeListInfo(name, schema, isNew);
            }
            set
            {
                isNew = value.IsNew;
                nameTextBox.Text = value.Name;
                // Clears the old rows, so setting a second value replaces the fields instead of
                // appending to them.
                fieldsGrid.Rows.Clear();
                SchemaFieldType schema = value.FieldType as SchemaFieldType;
                if (schema != null && schema.Fields != null)
                {
                    foreach (IField field in schema.Fields)
                    {
                        string typeName = field.FieldType == null ? null : field.FieldType.Name;
                        // A field type missing from the list is added to both the list and the
                        // combo box items. The cell value is then a valid choice, and reading the
                        // value back maps it to the same field type. For example, a schema with a
                        // field typed Address, when Address is absent from the list, makes Address
                        // selectable in every row.
                        if (typeName != null && types.All(info => info.Name != typeName))
                        {
                            types.Add(new TypeListInfo(typeName, field.FieldType));
                            ((DataGridViewComboBoxColumn)fieldsGrid.Columns[TYPE_COLUMN]).Items.Add(typeName);
                        }
                        fieldsGrid.Rows.Add(field.Name, typeName);
                    }
                }
            }
        }

        private static string CellText(DataGridViewRow row, string column)
        {
            object value = row.Cells[column].Value;
            // A null cell reads as empty, and other values are trimmed, so a name made only of
            // spaces counts as blank.
            return value == null ? string.Empty : value.ToString().Trim();
        }

        private void OnDialogButtonClicked(object sender, CommonEditorEventArg e)
        {
            if (e.ButtonClicked != EditorResult.OK)
                return;

            // Commits the cell being edited, so a name still being typed in the grid takes part in
            // the checks below.
            fieldsGrid.EndEdit();
            string error = null;
            if (nameTextBox.Text.Trim().Length == 0)
            {
                error = Resources.BlankNameText;
            }
            else
            {
                // Case is ignored, so fields named Id and ID count as a repeat and raise the
                // name-exists message for ID.
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataGridViewRow row in fieldsGrid.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    string name = CellText(row, NAME_COLUMN);
                    // The first blank or repeated field name stops the scan, so only one message
                    // is shown.
                    if (name.Length == 0)
                    {
                        error = Resources.BlankNameText;
                        break;
                    }
                    if (!names.Add(name))
                    {
                        error = string.Format(Resources.NameExistsTemplate, name);
                        break;
                    }
                }
            }

            if (error != null)
            {
                Elvizo.ESD.CM.MessageBox.Show(error, Text, MessageButtons.OK, MessageIcon.Warning);
                // Marks the click as cancelled, so the OK is refused after the warning.
                e.Cancel = true;
            }
        }
    }
}

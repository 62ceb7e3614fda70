using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.Forms
{
    /// <summary>
    /// Edits one field: its name and its type, chosen from a list. Shown in a common editor
    /// dialog, whose OK it refuses while the name is blank or taken.
    /// </summary>
    public class FieldControl : Elvizo.ESD.Controls.UserControl
    {
        private readonly IList<string> existingFieldNames;
        private readonly System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
        private readonly TextBox nameTextBox = new TextBox();
        private readonly System.Windows.Forms.Label typeLabel = new System.Windows.Forms.Label();
        private readonly System.Windows.Forms.ComboBox typeComboBox = new System.Windows.Forms.ComboBox();
        private CommonEditorDialog dialog;

        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <param name="existingFieldNames">The names the new name must not repeat.</param>
        /// <param name="types">The types to choose from.</param>
        public FieldControl(IList<string> existingFieldNames, List<TypeListInfo> types)
        {
            this.existingFieldNames = existingFieldNames ?? new List<string>();

            nameLabel.Text = "Name:";
            nameLabel.SetBounds(8, 11, 60, 20);
            nameTextBox.SetBounds(72, 8, 220, 20);
            nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            typeLabel.Text = "Type:";
            typeLabel.SetBounds(8, 39, 60, 20);
            typeComboBox.SetBounds(72, 36, 220, 21);
            typeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            if (types != null)
            {
                typeComboBox.Items.AddRange(types.ToArray());
            }
            if (typeComboBox.Items.Count > 0)
            {
                typeComboBox.SelectedIndex = 0;
            }

            Controls.AddRange(new Control[] { nameLabel, nameTextBox, typeLabel, typeComboBox });
            Size = new System.Drawing.Size(300, 70);
        }

        /// <summary>
        /// The dialog the control is shown in; its OK is checked here.
        /// </summary>
        public CommonEditorDialog Dialog
        {
            get { return dialog; }
            set
            {
                if (dialog != null)
                    dialog.ButtonClicked -= OnDialogButtonClicked;
                dialog = value;
                if (dialog != null)
                    dialog.ButtonClicked += OnDialogButtonClicked;
            }
        }

        /// <summary>
        /// The field as edited. Setting it shows its name and selects its type.
        /// </summary>
        public FieldWrapper Field
        {
            get
            {
                TypeListInfo type = typeComboBox.SelectedItem as TypeListInfo;
                Field field = new Field(nameTextBox.Text.Trim(), type == null ? null : type.FieldType);
                return new FieldWrapper(field, true);
            }
            set
            {
                nameTextBox.Text = value.Field.Name;
                SelectType(value.Field.FieldType == null ? null : value.Field.FieldType.Name);
            }
        }

        /// <summary>
        /// Adds a type to the list unless one of that name is there already.
        /// </summary>
        public void AddNewType(TypeListInfo typeInfo)
        {
            if (FindType(typeInfo.Name) < 0)
            {
                typeComboBox.Items.Add(typeInfo);
            }
            SelectType(typeInfo.Name);
        }

        private void SelectType(string typeName)
        {
            int index = FindType(typeName);
            if (index >= 0)
            {
                typeComboBox.SelectedIndex = index;
            }
        }

        private int FindType(string typeName)
        {
            for (int i = 0; i < typeComboBox.Items.Count; i++)
            {
                if (((TypeListInfo)typeComboBox.Items[i]).Name == typeName)
                    return i;
            }
            return -1;
        }

        private void OnDialogButtonClicked(object sender, CommonEditorEventArg e)
        {
            if (e.ButtonClicked != EditorResult.OK)
                return;

            string name = nameTextBox.Text.Trim();
            string error = null;
            if (name.Length == 0)
            {
                error = Resources.BlankNameText;
            }
            else if (existingFieldNames.Any(existing => string.Equals(existing, name, StringComparison.OrdinalIgnoreCase)))
            {
                error = string.Format(Resources.NameExistsTemplate, name);
            }

            if (error != null)
            {
                Elvizo.ESD.CM.MessageBox.Show(error, Text, MessageButtons.OK, MessageIcon.Warning);
                e.Cancel = true;
            }
        }
    }
}

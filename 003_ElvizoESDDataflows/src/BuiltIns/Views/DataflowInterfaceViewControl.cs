using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.BuiltIns.Models;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
    /// <summary>
    /// Lists the fields that reach an Input or Output built-in, each with a check box telling
    /// whether the flow's interface exposes it, and the name of the record that wraps them. Custom
    /// fields (fields the user defines that no stage supplies) are added, modified and deleted
    /// here through a field editor dialog.
    /// </summary>
    public class DataflowInterfaceViewControl : Elvizo.ESD.Controls.UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInterfaceViewControl));

        /// <summary>
        /// The shown fields, in list order; each list item's Tag is its wrapper.
        /// </summary>
        private readonly List<FieldWrapper> fieldWrappers = new List<FieldWrapper>();

        private readonly CommonEditorDialogFactory dialogFactory = new CommonEditorDialogFactory();

        /// <summary>
        /// Set while the control itself fills the list or the text box, so those changes do not
        /// count as user edits.
        /// </summary>
        private bool loading;

        private TableLayoutPanel layoutPanel;
        private System.Windows.Forms.Label wrapperLabel;
        private System.Windows.Forms.TextBox wrapperTextBox;
        private System.Windows.Forms.Label fieldsLabel;
        private ListView fieldListView;
        private ColumnHeader nameColumn;
        private ColumnHeader typeColumn;
        private AddModifyDeleteUpDownButtonStrip buttonStrip;

        /// <summary>
        /// Raised each time a user edit (check, custom field change, record name) marks the
        /// control dirty.
        /// </summary>
        public event EventHandler DirtyEventHandler;

        public DataflowInterfaceViewControl()
        {
            InitializeComponent();

            fieldListView.ItemChecked += OnItemChecked;
            fieldListView.SelectedIndexChanged += OnSelectedIndexChanged;
            fieldListView.DoubleClick += OnModifyButtonClick;
            wrapperTextBox.TextChanged += OnWrapperTextChanged;
            buttonStrip.AddButtonClick += OnAddButtonClick;
            buttonStrip.ModifyButtonClick += OnModifyButtonClick;
            buttonStrip.DeleteButtonClick += OnDeleteButtonClick;
        }

        /// <summary>
        /// True once the user changed anything since the owner last cleared it.
        /// </summary>
        public bool Dirty { get; set; }

        /// <summary>
        /// True once the set of fields (exposure, custom fields) changed since the owner last
        /// cleared it; the inspection grid then rebuilds its columns.
        /// </summary>
        public bool FieldsModified { get; set; }

        /// <summary>
        /// Whether the owning view is the active one.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Name of the record (schema) that wraps the interface fields.
        /// </summary>
        public string WrapperElement
        {
            get { return wrapperTextBox.Text; }
            set
            {
                loading = true;
                try
                {
                    wrapperTextBox.Text = value ?? string.Empty;
                }
                finally
                {
                    loading = false;
                }
            }
        }

        /// <summary>
        /// Empties the list.
        /// </summary>
        public void ClearFields()
        {
            fieldWrappers.Clear();
            fieldListView.Items.Clear();
            UpdateButtons();
        }

        /// <summary>
        /// Appends the fields to the list, checked when exposed.
        /// </summary>
        public void AddFields(FieldWrapper[] wrappers)
        {
            if (wrappers == null)
            {
                return;
            }

            loading = true;
            fieldListView.BeginUpdate();
            try
            {
                foreach (FieldWrapper wrapper in wrappers)
                {
                    if (wrapper != null)
                    {
                        fieldWrappers.Add(wrapper);
                        fieldListView.Items.Add(CreateItem(wrapper));
                    }
                }
            }
            finally
            {
                fieldListView.EndUpdate();
                loading = false;
            }
            UpdateButtons();
        }

        /// <summary>
        /// Labels the record name for an Input (true) or an Output (false) built-in.
        /// </summary>
        public void ShowTextForInput(bool isInput)
        {
            wrapperLabel.Text = isInput ? Resources.InputLabel : Resources.OutputLabel;
        }

        /// <summary>
        /// Shows in red the fields whose type the flow cannot carry.
        /// </summary>
        public void HighlightUnsupportedType()
        {
            foreach (ListViewItem item in fieldListView.Items)
            {
                FieldWrapper wrapper = (FieldWrapper)item.Tag;
                item.ForeColor = wrapper.IsSupportedType ? fieldListView.ForeColor : Color.Red;
            }
        }

        /// <summary>
        /// The fields that are checked (exposed), in list order.
        /// </summary>
        public FieldCollection GetCheckedFields()
        {
            FieldCollection fields = new FieldCollection();
            foreach (FieldWrapper wrapper in fieldWrappers)
            {
                if (wrapper.IsExposed)
                {
                    fields.Add(wrapper.Field);
                }
            }
            return fields;
        }

        /// <summary>
        /// All listed fields, in list order.
        /// </summary>
        public FieldCollection GetAllFields()
        {
            FieldCollection fields = new FieldCollection();
            foreach (FieldWrapper wrapper in fieldWrappers)
            {
                fields.Add(wrapper.Field);
            }
            return fields;
        }

        /// <summary>
        /// The custom fields, in list order.
        /// </summary>
        public FieldCollection GetCustomFields()
        {
            FieldCollection fields = new FieldCollection();
            foreach (FieldWrapper wrapper in fieldWrappers)
            {
                if (wrapper.IsCustom)
                {
                    fields.Add(wrapper.Field);
                }
            }
            return fields;
        }

        /// <summary>
        /// Makes the checked fields the interface fields of the model.
        /// </summary>
        public void PropogateFieldsToModel(DataflowInterfaceModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            model.InterfaceFields = GetCheckedFields();
        }

        #region Event handlers

        private void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            FieldWrapper wrapper = e.Item.Tag as FieldWrapper;
            if (loading || wrapper == null || wrapper.IsExposed == e.Item.Checked)
            {
                return;
            }

            wrapper.IsExposed = e.Item.Checked;
            SetDirty(true);
        }

        private void OnWrapperTextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                SetDirty(false);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            IField field = EditField(null, Resources.AddFieldTitle);
            if (field != null)
            {
                // A field the user defines is exposed, otherwise there would be no point in it.
                FieldWrapper wrapper = new FieldWrapper(field, true) { IsCustom = true };
                fieldWrappers.Add(wrapper);

                loading = true;
                try
                {
                    ListViewItem item = CreateItem(wrapper);
                    fieldListView.Items.Add(item);
                    item.Selected = true;
                    item.EnsureVisible();
                }
                finally
                {
                    loading = false;
                }

                HighlightUnsupportedType();
                SetDirty(true);
            }
        }

        private void OnModifyButtonClick(object sender, EventArgs e)
        {
            ListViewItem item = GetSelectedItem();
            if (item == null)
            {
                if (sender != fieldListView)
                {
                    CM.MessageBox.Show(Resources.SelectRowToModify, Resources.WarningTitle, MessageButtons.OK, MessageIcon.Warning);
                }
                return;
            }

            FieldWrapper wrapper = (FieldWrapper)item.Tag;
            if (!wrapper.IsCustom)
            {
                return;
            }

            // The editor works on a copy, so cancelling leaves the listed field as it was.
            IField field = EditField(new Field(wrapper.Field), Resources.ModifyFieldTitle);
            if (field != null)
            {
                FieldWrapper modified = new FieldWrapper(field, wrapper.IsExposed) { IsCustom = true };
                fieldWrappers[fieldWrappers.IndexOf(wrapper)] = modified;

                item.Tag = modified;
                item.Text = modified.ToString();
                item.SubItems[1].Text = modified.TypeName;

                HighlightUnsupportedType();
                SetDirty(true);
            }
        }

        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            ListViewItem item = GetSelectedItem();
            if (item == null)
            {
                CM.MessageBox.Show(Resources.SelectRowToRemove, Resources.WarningTitle, MessageButtons.OK, MessageIcon.Warning);
                return;
            }

            FieldWrapper wrapper = (FieldWrapper)item.Tag;
            if (!wrapper.IsCustom)
            {
                return;
            }

            string question = string.Format(Resources.AreYouSureRemove, wrapper);
            if (CM.MessageBox.Show(question, Resources.WarningTitle, MessageButtons.YesNo, MessageIcon.Question) == MessageResult.Yes)
            {
                fieldWrappers.Remove(wrapper);
                fieldListView.Items.Remove(item);
                UpdateButtons();
                SetDirty(true);
            }
        }

        #endregion

        /// <summary>
        /// Shows the field editor, on the given field or (null) on an empty one, and returns the
        /// edited field, or null when the user cancelled.
        /// </summary>
        private IField EditField(IField field, string title)
        {
            FieldEditControl editControl = new FieldEditControl
            {
                DialogFactory = dialogFactory,
                FieldList = fieldWrappers
            };

            if (field != null)
            {
                editControl.AddNodes(field);
            }
            else
            {
                editControl.EnableAdd = true;
            }

            IField result = null;
            using (CommonEditorDialog dialog = dialogFactory.CreateCommonEditorDialog(editControl, title, EditorButtons.OKCancel))
            {
                editControl.Dialog = dialog;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    result = editControl.Field;
                    log.Debug(string.Format("Custom field edited: {0}", result != null ? result.Name : "(none)"));
                }
            }
            return result;
        }

        private ListViewItem CreateItem(FieldWrapper wrapper)
        {
            ListViewItem item = new ListViewItem(wrapper.ToString());
            item.SubItems.Add(wrapper.TypeName);
            item.Checked = wrapper.IsExposed;
            item.Tag = wrapper;
            if (wrapper.IsCustom)
            {
                item.Font = new Font(fieldListView.Font, FontStyle.Italic);
            }
            return item;
        }

        private ListViewItem GetSelectedItem()
        {
            return fieldListView.SelectedItems.Count > 0 ? fieldListView.SelectedItems[0] : null;
        }

        /// <summary>
        /// Only custom fields can be modified or deleted.
        /// </summary>
        private void UpdateButtons()
        {
            ListViewItem item = GetSelectedItem();
            bool isCustom = item != null && ((FieldWrapper)item.Tag).IsCustom;
            buttonStrip.ModifyEnabled = isCustom;
            buttonStrip.DeleteEnabled = isCustom;
        }

        private void SetDirty(bool fieldsChanged)
        {
            Dirty = true;
            if (fieldsChanged)
            {
                FieldsModified = true;
            }

            EventHandler handler = DirtyEventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                fieldListView.ItemChecked -= OnItemChecked;
                fieldListView.SelectedIndexChanged -= OnSelectedIndexChanged;
                fieldListView.DoubleClick -= OnModifyButtonClick;
                wrapperTextBox.TextChanged -= OnWrapperTextChanged;
                buttonStrip.AddButtonClick -= OnAddButtonClick;
                buttonStrip.ModifyButtonClick -= OnModifyButtonClick;
                buttonStrip.DeleteButtonClick -= OnDeleteButtonClick;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the record name row, the field list and the button column beside it.
        /// </summary>
        private void InitializeComponent()
        {
            layoutPanel = new TableLayoutPanel();
            wrapperLabel = new System.Windows.Forms.Label();
            wrapperTextBox = new System.Windows.Forms.TextBox();
            fieldsLabel = new System.Windows.Forms.Label();
            fieldListView = new ListView();
            nameColumn = new ColumnHeader();
            typeColumn = new ColumnHeader();
            buttonStrip = new AddModifyDeleteUpDownButtonStrip();

            layoutPanel.SuspendLayout();
            SuspendLayout();

            wrapperLabel.AutoSize = true;
            wrapperLabel.Anchor = AnchorStyles.Left;
            wrapperLabel.Name = "wrapperLabel";
            wrapperLabel.Text = Resources.InputLabel;

            wrapperTextBox.Dock = DockStyle.Fill;
            wrapperTextBox.Name = "wrapperTextBox";
            wrapperTextBox.TabIndex = 0;

            fieldsLabel.AutoSize = true;
            fieldsLabel.Margin = new Padding(3, 8, 3, 3);
            fieldsLabel.Name = "fieldsLabel";
            fieldsLabel.Text = Resources.Fields;

            nameColumn.Text = Resources.ColumnTitleName;
            nameColumn.Width = 220;
            typeColumn.Text = "Type";
            typeColumn.Width = 160;

            fieldListView.CheckBoxes = true;
            fieldListView.Columns.AddRange(new ColumnHeader[] { nameColumn, typeColumn });
            fieldListView.Dock = DockStyle.Fill;
            fieldListView.FullRowSelect = true;
            fieldListView.HideSelection = false;
            fieldListView.MultiSelect = false;
            fieldListView.Name = "fieldListView";
            fieldListView.TabIndex = 1;
            fieldListView.View = View.Details;

            buttonStrip.AddEnabled = true;
            buttonStrip.ModifyEnabled = false;
            buttonStrip.DeleteEnabled = false;
            buttonStrip.ShowAdd = true;
            buttonStrip.ShowModify = true;
            buttonStrip.ShowDelete = true;
            buttonStrip.ShowUp = false;
            buttonStrip.ShowDown = false;
            buttonStrip.AutoSize = true;
            buttonStrip.Dock = DockStyle.Fill;
            buttonStrip.MinimumSize = new Size(85, 0);
            buttonStrip.Name = "buttonStrip";
            buttonStrip.TabIndex = 2;

            layoutPanel.ColumnCount = 3;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutPanel.RowCount = 3;
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutPanel.Controls.Add(wrapperLabel, 0, 0);
            layoutPanel.Controls.Add(wrapperTextBox, 1, 0);
            layoutPanel.Controls.Add(fieldsLabel, 0, 1);
            layoutPanel.SetColumnSpan(fieldsLabel, 2);
            layoutPanel.Controls.Add(fieldListView, 0, 2);
            layoutPanel.SetColumnSpan(fieldListView, 2);
            layoutPanel.Controls.Add(buttonStrip, 2, 2);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Name = "layoutPanel";
            layoutPanel.Padding = new Padding(10);

            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(layoutPanel);
            MinimumSize = new Size(400, 250);
            Name = "DataflowInterfaceViewControl";
            Size = new Size(560, 360);

            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}

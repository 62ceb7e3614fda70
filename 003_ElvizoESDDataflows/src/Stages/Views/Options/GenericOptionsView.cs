using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Options.OptionsView.Wrapper;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages.Views.Options
{
    /// <summary>
    /// The options view of a stage the server describes by its options alone (console item view
    /// "GenericOptionsView"): one row per option of the stage's option metadata, whose value is
    /// edited in place, from a list where the option has legal values.
    /// </summary>
    public class GenericOptionsView : IOptionView
    {
        private const string OPTION_COLUMN = "Option";
        private const string VALUE_COLUMN = "Value";

        private readonly string id = Guid.NewGuid().ToString();
        private readonly DataGridView grid = new DataGridView();
        private IStageOptionsModel model;
        private bool dirty;

        public GenericOptionsView()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = OPTION_COLUMN, HeaderText = OPTION_COLUMN, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = VALUE_COLUMN, HeaderText = VALUE_COLUMN });
            grid.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
                {
                    if (e.RowIndex >= 0)
                        dirty = true;
                };
        }

        public string ID
        {
            get { return id; }
        }

        public Control Control
        {
            get { return grid; }
        }

        public bool Dirty
        {
            get { return dirty; }
        }

        public bool IsActive { get; set; }

        public bool IsShown { get; set; }

        public bool IsReadOnly
        {
            get { return grid.Columns[VALUE_COLUMN].ReadOnly; }
            set { grid.Columns[VALUE_COLUMN].ReadOnly = value; }
        }

        public void Initialize(IModel model)
        {
            this.model = model as IStageOptionsModel;
            Refresh();
        }

        /// <summary>
        /// Shows the model's option values again.
        /// </summary>
        public void Refresh()
        {
            grid.Rows.Clear();
            if (model != null && model.OptionMetadata != null)
            {
                foreach (FieldDefinition option in model.OptionMetadata)
                {
                    int index = grid.Rows.Add(option.Label ?? option.Name, model.OptionValues[option.Name]);
                    DataGridViewRow row = grid.Rows[index];
                    row.Tag = option.Name;
                    row.Cells[OPTION_COLUMN].ToolTipText = option.Description;
                    if (option.LegalValues != null && option.LegalValues.Count > 0)
                    {
                        DataGridViewComboBoxCell choices = new DataGridViewComboBoxCell();
                        choices.Items.AddRange(option.LegalValues.Cast<LegalValue>().Select(legal => (object)legal.value).ToArray());
                        if (!choices.Items.Contains(model.OptionValues[option.Name]) && model.OptionValues[option.Name] != null)
                        {
                            choices.Items.Add(model.OptionValues[option.Name]);
                        }
                        choices.Value = model.OptionValues[option.Name];
                        row.Cells[VALUE_COLUMN] = choices;
                    }
                }
            }
            dirty = false;
        }

        public bool Validate()
        {
            return true;
        }

        public void Revert()
        {
            Refresh();
        }

        /// <summary>
        /// Writes the edited values into the model's option values and, for a stage with settings,
        /// into its settings text: one "name=value" line an option.
        /// </summary>
        public void SaveChanges()
        {
            if (model == null)
                return;

            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                object value = row.Cells[VALUE_COLUMN].Value;
                model.OptionValues[(string)row.Tag] = value == null ? string.Empty : value.ToString();
            }

            IStageSettingsModel settingsModel = model as IStageSettingsModel;
            if (settingsModel != null)
            {
                settingsModel.Settings = string.Join(Environment.NewLine,
                    grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Tag + "=" + model.OptionValues[(string)row.Tag]).ToArray());
            }
        }

        /// <summary>
        /// Lets go of the model; the grid stays, since the view is shown again when the stage's
        /// dialog opens again.
        /// </summary>
        public void Shutdown()
        {
            model = null;
        }
    }
}

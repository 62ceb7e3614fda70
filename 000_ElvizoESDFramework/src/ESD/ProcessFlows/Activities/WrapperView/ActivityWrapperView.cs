/*
 * Edits the parameter dictionary of an activity model through a two-column grid. Initialize takes
 * the model and calls Revert, which loads the rows and lists the activity's variables below the
 * grid; edits only set the dirty flag. Save and revert requests arrive as events and are acted on
 * only when they carry this view's ID. SaveChanges reads the grid, rebuilds the model's dictionary
 * only when something differs, and then fires a change event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using log4net;

namespace Elvizo.ESD.ProcessFlows.Activities.WrapperView
{
    /// <summary>
    /// The settings dialog's page of an activity: a table of the parameters of its
    /// <see cref="ActivityWrapperModel"/>, one row a name and its value. It saves when the dialog's OK
    /// sends <see cref="SaveViewEvent"/> with its ID and reports a change with
    /// <see cref="ViewChangedEvent"/>.
    /// </summary>
    public class ActivityWrapperView : UserControl, IView
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityWrapperView));

        private const string NameColumn = "ParameterName";
        private const string ValueColumn = "ParameterValue";

        /// <summary>
        /// A fresh GUID per instance; the save and revert events name it, so each open page answers
        /// only its own requests.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString();
        private readonly DataGridView grid;
        private readonly Label variablesLabel;
        private readonly EventHelper eventHelper;
        private ActivityWrapperModel model;
        private bool dirty;
        private bool isReadOnly;

        public ActivityWrapperView()
        {
            // Adding and deleting rows are on at first; IsReadOnly turns them off.
            grid = new DataGridView
                {
                    Dock = DockStyle.Fill,
                    AllowUserToAddRows = true,
                    AllowUserToDeleteRows = true,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                    RowHeadersVisible = false
                };
            grid.Columns.Add(NameColumn, "Parameter");
            grid.Columns.Add(ValueColumn, "Value");
            // Only cell edits and row deletions set the flag; Revert and SaveChanges clear it.
            grid.CellValueChanged += (sender, e) => dirty = true;
            grid.UserDeletedRow += (sender, e) => dirty = true;
            variablesLabel = new Label { Dock = DockStyle.Bottom, AutoSize = false, Height = 36 };
            Controls.Add(grid);
            Controls.Add(variablesLabel);
            Size = new Size(420, 260);
            MinimumSize = new Size(320, 180);
            Name = "ActivityWrapperView";
            eventHelper = new EventHelper(new IEventSubscription[]
                {
                    new EventSubscription(typeof(SaveViewEvent), OnSaveViewEvent),
                    new EventSubscription(typeof(RevertViewEvent), OnRevertViewEvent)
                });
        }

        /// <summary>
        /// Where the view hears the dialog's save and revert and reports its changes.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        public string ID
        {
            get { return id; }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool Dirty
        {
            get { return dirty; }
        }

        public bool IsActive { get; set; }

        public bool IsShown { get; set; }

        /// <summary>
        /// Read-only blocks cell edits and the adding and deleting of rows, and also makes
        /// SaveChanges return without touching the model.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                grid.ReadOnly = value;
                grid.AllowUserToAddRows = !value;
                grid.AllowUserToDeleteRows = !value;
            }
        }

        public void Initialize(IModel model)
        {
            // A model of any other type leaves the field null, so Revert only empties the grid and
            // SaveChanges does nothing.
            this.model = model as ActivityWrapperModel;
            Revert();
        }

        /// <summary>
        /// A parameter needs a name, and no two may share one.
        /// </summary>
        public new bool Validate()
        {
            // Names come from ReadRows already trimmed and without fully blank rows; a row with a
            // value but no name fails, as does a repeated name, compared case-sensitively, so "a"
            // and " a " count as duplicates.
            var names = new HashSet<string>();
            foreach (KeyValuePair<string, string> parameter in ReadRows())
            {
                if (string.IsNullOrEmpty(parameter.Key) || !names.Add(parameter.Key))
                {
                    CM.MessageBox.Show("Every parameter needs a name of its own.", "Activity", CM.MessageButtons.OK, CM.MessageIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        public void Revert()
        {
            // The grid is cleared even without a model, but in that case the variables label keeps
            // its old text.
            grid.Rows.Clear();
            if (model != null)
            {
                foreach (KeyValuePair<string, string> parameter in model.Properties)
                {
                    grid.Rows.Add(parameter.Key, parameter.Value);
                }
                var names = new List<string>();
                foreach (var variable in model.ActivityVariables)
                {
                    // Each variable is shown in the ${name} form; for example, variables x and y
                    // give "Variables: ${x}, ${y}".
                    names.Add("${" + variable.Name + "}");
                }
                variablesLabel.Text = names.Count == 0 ? string.Empty : "Variables: " + string.Join(", ", names.ToArray());
            }
            // Cleared after the rows are loaded, so the freshly shown values count as unchanged.
            dirty = false;
        }

        public void SaveChanges()
        {
            if (model == null || isReadOnly)
            {
                return;
            }
            List<KeyValuePair<string, string>> rows = ReadRows();
            // A change is a different row count, a name missing from the model, or a different
            // value; for example, model {a=1, b=2} against rows a=1, b=3 differs at b.
            bool changed = rows.Count != model.Properties.Count;
            foreach (KeyValuePair<string, string> row in rows)
            {
                string value;
                if (!model.Properties.TryGetValue(row.Key, out value) || value != row.Value)
                {
                    changed = true;
                }
            }
            if (changed)
            {
                // The dictionary is cleared and refilled in grid order rather than replaced;
                // duplicate names are not rejected here, and the later row's value wins.
                model.Properties.Clear();
                foreach (KeyValuePair<string, string> row in rows)
                {
                    model.Properties[row.Key] = row.Value;
                }
                log.DebugFormat("Saved {0} activity parameters", rows.Count);
                // The event fires only when the content differs; an unchanged save only clears the
                // flag.
                eventHelper.FireEvent(new ViewChangedEvent(id));
            }
            dirty = false;
        }

        public void Shutdown()
        {
            // Only the two flags are reset; the event subscriptions are released in Dispose.
            IsShown = false;
            IsActive = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                eventHelper.Dispose();
            }
            base.Dispose(disposing);
        }

        private List<KeyValuePair<string, string>> ReadRows()
        {
            // EndEdit commits the cell being typed in, so a value still in the editor is included
            // in the read.
            grid.EndEdit();
            var rows = new List<KeyValuePair<string, string>>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // The trailing placeholder row for new entries holds no data and is skipped.
                if (row.IsNewRow)
                {
                    continue;
                }
                // Convert.ToString turns an empty cell into an empty string before trimming; names
                // are trimmed, but values are kept as typed.
                string name = Convert.ToString(row.Cells[NameColumn].Value).Trim();
                string value = Convert.ToString(row.Cells[ValueColumn].Value);
                // A row with both cells empty is dropped; a row with only a value is kept with an
                // empty name, which Validate rejects.
                if (name.Length > 0 || value.Length > 0)
                {
                    rows.Add(new KeyValuePair<string, string>(name, value));
                }
            }
            return rows;
        }

        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            var saveEvent = applicationEvent as SaveViewEvent;
            // Events of other types, or naming another view's ID, are ignored.
            if (saveEvent != null && saveEvent.ViewID == id)
            {
                SaveChanges();
            }
        }

        private void OnRevertViewEvent(IApplicationEvent applicationEvent)
        {
            var revertEvent = applicationEvent as RevertViewEvent;
            if (revertEvent != null && revertEvent.ViewID == id)
            {
                Revert();
            }
        }
    }
}

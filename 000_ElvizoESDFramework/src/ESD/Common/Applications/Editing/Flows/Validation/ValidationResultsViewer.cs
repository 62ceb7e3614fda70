using System;
using System.Windows.Forms;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Validation
{
    /// <summary>
    /// Lists the results of the last validation in the validation pane, one row an error: its level,
    /// the node it is about, the text, and the (nested) flow it was found in.
    /// </summary>
    public class ValidationResultsViewer : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ValidationResultsViewer));

        private const string NoErrorsText = "No errors found.";

        private readonly ListView resultsList;
        private FlowValidationResults results;

        public ValidationResultsViewer()
        {
            resultsList = new ListView
                {
                    Dock = DockStyle.Fill,
                    View = View.Details,
                    FullRowSelect = true,
                    HideSelection = false,
                    MultiSelect = false,
                    GridLines = true
                };
            resultsList.Columns.Add("Level", 70);
            resultsList.Columns.Add("Item", 160);
            resultsList.Columns.Add("Error", 420);
            resultsList.Columns.Add("Flow", 160);
            Controls.Add(resultsList);
            Name = "ValidationResultsViewer";
        }

        /// <summary>
        /// The results shown; setting them fills the list again, and null empties it.
        /// </summary>
        public FlowValidationResults Results
        {
            get { return results; }
            set
            {
                results = value;
                Fill();
            }
        }

        /// <summary>
        /// Selects the first row found in the flow at the path (or about the node of that name).
        /// </summary>
        public void SetActiveRow(string path)
        {
            ListViewItem match = null;
            foreach (ListViewItem item in resultsList.Items)
            {
                var error = item.Tag as ValidationError;
                if (error != null && (string.Equals(error.Flow, path) || string.Equals(error.Label, path)))
                {
                    match = item;
                    break;
                }
            }
            if (match != null)
            {
                resultsList.SelectedItems.Clear();
                match.Selected = true;
                match.Focused = true;
                match.EnsureVisible();
            }
        }

        /// <summary>
        /// Empties the list and forgets the results.
        /// </summary>
        public void ClearValidationMessage()
        {
            results = null;
            resultsList.Items.Clear();
        }

        private void Fill()
        {
            resultsList.BeginUpdate();
            try
            {
                resultsList.Items.Clear();
                if (results == null)
                {
                    return;
                }
                foreach (var result in results.Results)
                {
                    ValidationError[] errors = result.Value.ValidationErrors;
                    if (errors != null && errors.Length > 0)
                    {
                        foreach (ValidationError error in errors)
                        {
                            if (error != null)
                            {
                                AddRow(error.Level, error.Label, error.Error, error.Flow, error);
                            }
                        }
                    }
                    else if (!result.Value.Success && result.Value.Errors != null)
                    {
                        // A result that failed without located errors still shows its texts.
                        foreach (string text in result.Value.Errors)
                        {
                            AddRow("ERROR", result.Key, text, string.Empty, null);
                        }
                    }
                }
                if (resultsList.Items.Count == 0 && results.Success)
                {
                    AddRow(string.Empty, string.Empty, NoErrorsText, string.Empty, null);
                }
                log.DebugFormat("Showing {0} validation rows", resultsList.Items.Count);
            }
            finally
            {
                resultsList.EndUpdate();
            }
        }

        private void AddRow(string level, string item, string text, string flow, ValidationError error)
        {
            var row = new ListViewItem(new[] { level ?? string.Empty, item ?? string.Empty, text ?? string.Empty, flow ?? string.Empty })
                {
                    Tag = error
                };
            resultsList.Items.Add(row);
        }
    }
}

/*
 * A modal dialog lets the user walk the directory tree of one of several places and confirm a
 * directory. The location field holds the shown path as segments. Every navigation action
 * (changing place, Up, Enter in the path box, double-click) builds a new segment array and routes
 * it through ShowLocation. That method sets the array on the place, lists the subdirectories, and
 * only then commits location and the text box. Path is read only by OnLoad, so callers set Places
 * and Path before showing; OK writes the picked segments back to the place before closing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using log4net;

namespace Elvizo.ESD.Controls.FileBrowser
{
    /// <summary>
    /// A modal dialog that browses the directories of one or more <see cref="IPlace"/>s. After OK,
    /// <see cref="CurrentPlace"/> is at the picked directory.
    /// </summary>
    public class OpenFileForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OpenFileForm));

        private readonly System.Windows.Forms.ComboBox placeComboBox;
        private readonly TextBox pathTextBox;
        private readonly System.Windows.Forms.ListBox directoryListBox;
        /// <summary>
        /// Neither array is ever null: an empty places array means nothing to browse, and an empty
        /// location means the root.
        /// </summary>
        private IPlace[] places = new IPlace[0];
        private string[] location = new string[0];

        public OpenFileForm()
        {
            Text = "Browse";
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 360);
            MinimumSize = new Size(320, 260);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            placeComboBox = new System.Windows.Forms.ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            // The new place is tried with the current segments; if it cannot list them,
            // ShowLocation falls back to its root.
            placeComboBox.SelectedIndexChanged += (sender, e) => ShowLocation(CurrentPlace, location);

            pathTextBox = new TextBox { Dock = DockStyle.Fill };
            pathTextBox.KeyDown += OnPathKeyDown;
            var upButton = new System.Windows.Forms.Button { Text = "Up", AutoSize = true };
            // This drops the last segment, so ["a","b"] becomes ["a"]; Math.Max keeps an empty
            // location empty, which just relists the root.
            upButton.Click += (sender, e) => ShowLocation(CurrentPlace, location.Take(Math.Max(0, location.Length - 1)).ToArray());

            // Sorted lists names alphabetically whatever order GetDirectories returns.
            directoryListBox = new System.Windows.Forms.ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Sorted = true };
            directoryListBox.DoubleClick += OnDirectoryDoubleClick;

            var okButton = new System.Windows.Forms.Button { Text = "OK", AutoSize = true, MinimumSize = new Size(75, 23) };
            okButton.Click += OnOkClick;
            // Cancel closes through its DialogResult, while OK has none, so OnOkClick decides
            // whether the dialog closes.
            var cancelButton = new System.Windows.Forms.Button { Text = "Cancel", AutoSize = true, MinimumSize = new Size(75, 23), DialogResult = DialogResult.Cancel };
            var buttonPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);

            layout.Controls.Add(placeComboBox, 0, 0);
            layout.SetColumnSpan(placeComboBox, 2);
            layout.Controls.Add(pathTextBox, 0, 1);
            layout.Controls.Add(upButton, 1, 1);
            layout.Controls.Add(directoryListBox, 0, 2);
            layout.SetColumnSpan(directoryListBox, 2);
            layout.Controls.Add(buttonPanel, 0, 3);
            layout.SetColumnSpan(buttonPanel, 2);
            Controls.Add(layout);

            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// What the user picks.
        /// </summary>
        public OpenOrSaveType OpenOrSaveMode { get; set; }

        /// <summary>
        /// The places the user can browse; the first is shown first.
        /// </summary>
        public IPlace[] Places
        {
            get { return places; }
            set
            {
                // Null becomes an empty array so CurrentPlace and the loop never see null. Items
                // are added in the same order as places, so a combo index is also a places index.
                places = value ?? new IPlace[0];
                placeComboBox.Items.Clear();
                foreach (IPlace place in places)
                {
                    placeComboBox.Items.Add(place.Name);
                }
                // With a single place the combo is hidden but still holds that one item.
                placeComboBox.Visible = places.Length > 1;
            }
        }

        /// <summary>
        /// The place shown; after OK it is at the picked directory.
        /// </summary>
        public IPlace CurrentPlace
        {
            get
            {
                int index = placeComboBox.SelectedIndex;
                // An index of -1 (nothing selected, e.g. after Places is reset) falls back to the
                // first place, or null when there are none.
                return index >= 0 && index < places.Length ? places[index] : places.FirstOrDefault();
            }
        }

        /// <summary>
        /// The path the dialog opens at, as <see cref="PathFormatter"/> writes it.
        /// </summary>
        public string Path
        {
            get { return PathFormatter.FormatFullPath(location); }
            set { location = PathFormatter.Parse(value); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Setting the index raises SelectedIndexChanged, which does the listing; the else
            // branch covers an index already chosen or no places at all.
            if (placeComboBox.Items.Count > 0 && placeComboBox.SelectedIndex < 0)
            {
                // Showing the place happens in SelectedIndexChanged.
                placeComboBox.SelectedIndex = 0;
            }
            else
            {
                ShowLocation(CurrentPlace, location);
            }
        }

        /// <summary>
        /// Moves the place to the location and lists its directories. A location that cannot be
        /// listed (e.g. a path typed by hand that does not exist) falls back to the root.
        /// </summary>
        private void ShowLocation(IPlace place, string[] newLocation)
        {
            // The list is cleared before the null check so a missing place never leaves stale
            // names.
            directoryListBox.Items.Clear();
            if (place == null)
            {
                return;
            }

            string[] directories;
            try
            {
                // GetDirectories takes no path, so the location has to be set on the place first.
                place.CurrentLocationDescriptor = newLocation;
                directories = place.GetDirectories();
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Cannot list '{0}' on {1}: {2}", PathFormatter.FormatFullPath(newLocation), place.Name, ex.Message));
                // A failing root ends the recursion, so there is at most one retry; the list stays
                // empty and location and the text box keep their old values.
                if (newLocation.Length == 0)
                {
                    return;
                }
                ShowLocation(place, new string[0]);
                return;
            }

            // Committed only after a successful listing, so a mistyped path ends with location and
            // the text box showing the root it fell back to.
            location = newLocation;
            pathTextBox.Text = PathFormatter.FormatFullPath(location);
            directoryListBox.Items.AddRange(directories ?? new string[0]);
        }

        private void OnPathKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ShowLocation(CurrentPlace, PathFormatter.Parse(pathTextBox.Text));
                e.Handled = true;
                // SuppressKeyPress keeps the Enter keystroke from reaching the text box.
                e.SuppressKeyPress = true;
            }
        }

        private void OnDirectoryDoubleClick(object sender, EventArgs e)
        {
            var name = directoryListBox.SelectedItem as string;
            if (name != null)
            {
                // Going one level deeper appends the name: location ["a"] with "b" double-clicked
                // becomes ["a","b"].
                ShowLocation(CurrentPlace, location.Concat(new[] { name }).ToArray());
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            IPlace place = CurrentPlace;
            if (place == null)
            {
                return;
            }

            // A directory selected in the list is the one picked; otherwise the one shown.
            var name = directoryListBox.SelectedItem as string;
            // With location ["a"] and "b" selected, picked is ["a","b"]; with nothing selected it
            // is ["a"].
            string[] picked = name != null ? location.Concat(new[] { name }).ToArray() : location;
            // Set directly rather than through ShowLocation, so nothing is listed and there is no
            // fallback; the text box keeps showing the parent.
            place.CurrentLocationDescriptor = picked;
            location = picked;
            // Setting DialogResult on a modal form closes it, and Path now returns the picked
            // path.
            DialogResult = DialogResult.OK;
        }
    }
}

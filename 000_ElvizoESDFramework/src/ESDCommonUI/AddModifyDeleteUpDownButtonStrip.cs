/*
 * Lays out five buttons (Add, Modify, Delete, Up, Down) in a top-down column that sizes itself to
 * them. The Add, Modify and Delete clicks are re-raised as events whose sender is the strip, not
 * the button. Each button's visibility and enabled state is forwarded through a pair of
 * properties. BeginInit and EndInit hold layout while a designer sets many properties at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// A column of buttons beside a list: Add, Modify, Delete, Up and Down. Each can be shown or
    /// hidden and enabled or disabled on its own.
    /// </summary>
    public class AddModifyDeleteUpDownButtonStrip : System.Windows.Forms.UserControl, ISupportInitialize
    {
        private readonly System.Windows.Forms.Button addButton;
        private readonly System.Windows.Forms.Button modifyButton;
        private readonly System.Windows.Forms.Button deleteButton;
        private readonly System.Windows.Forms.Button upButton;
        private readonly System.Windows.Forms.Button downButton;
        private readonly FlowLayoutPanel panel;

        public AddModifyDeleteUpDownButtonStrip()
        {
            // The panel fills the strip and grows or shrinks with its buttons; with wrapping off
            // they stay in one column however short the strip is.
            panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            // The order of these calls is the top-to-bottom order of the buttons, because
            // AddButton appends each to the panel. The ampersand marks the Alt mnemonic, and
            // Delete already takes D, so Down uses o.
            addButton = AddButton("&Add...");
            modifyButton = AddButton("&Modify...");
            deleteButton = AddButton("&Delete");
            upButton = AddButton("&Up");
            downButton = AddButton("D&own");

            // The handler field is read at click time, so subscribers added after construction are
            // still called.
            addButton.Click += (sender, e) => Raise(AddButtonClick, e);
            modifyButton.Click += (sender, e) => Raise(ModifyButtonClick, e);
            deleteButton.Click += (sender, e) => Raise(DeleteButtonClick, e);

            // The panel is added only after all buttons are in it.
            Controls.Add(panel);
        }

        public event EventHandler AddButtonClick;

        public event EventHandler ModifyButtonClick;

        public event EventHandler DeleteButtonClick;

        /// <summary>
        /// Reading Visible on a WinForms control also reflects its parents, so this can read false
        /// while the strip itself is hidden even if the button was set to show.
        /// </summary>
        public bool ShowAdd
        {
            get { return addButton.Visible; }
            set { addButton.Visible = value; }
        }

        public bool ShowModify
        {
            get { return modifyButton.Visible; }
            set { modifyButton.Visible = value; }
        }

        public bool ShowDelete
        {
            get { return deleteButton.Visible; }
            set { deleteButton.Visible = value; }
        }

        public bool ShowUp
        {
            get { return upButton.Visible; }
            set { upButton.Visible = value; }
        }

        public bool ShowDown
        {
            get { return downButton.Visible; }
            set { downButton.Visible = value; }
        }

        public bool AddEnabled
        {
            get { return addButton.Enabled; }
            set { addButton.Enabled = value; }
        }

        public bool ModifyEnabled
        {
            get { return modifyButton.Enabled; }
            set { modifyButton.Enabled = value; }
        }

        public bool DeleteEnabled
        {
            get { return deleteButton.Enabled; }
            set { deleteButton.Enabled = value; }
        }

        public bool UpEnabled
        {
            get { return upButton.Enabled; }
            set { upButton.Enabled = value; }
        }

        public bool DownEnabled
        {
            get { return downButton.Enabled; }
            set { downButton.Enabled = value; }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            // Passing true runs the layout that was held since BeginInit.
            ResumeLayout(true);
        }

        private System.Windows.Forms.Button AddButton(string text)
        {
            // AutoSize lets a button widen for longer text but never shrink below 75 by 23; the
            // 4-pixel bottom margin spaces the column.
            var button = new System.Windows.Forms.Button
            {
                Text = text,
                MinimumSize = new Size(75, 23),
                AutoSize = true,
                Margin = new Padding(0, 0, 0, 4)
            };
            panel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Raises the event with the strip as sender; with no subscribers the click does nothing.
        /// </summary>
        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

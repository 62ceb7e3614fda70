using System;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using log4net;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// A modal dialog that hosts one editor or viewer control above a row of buttons. A click on a
    /// button raises <see cref="ButtonClicked"/>; unless a handler cancels it, the dialog then closes
    /// with the matching <see cref="DialogResult"/> (Apply leaves it open). The control stays the
    /// caller's: disposing the dialog does not dispose it.
    /// </summary>
    public class CommonEditorDialog : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonEditorDialog));

        private const int Gap = 6;

        /// <summary>
        /// Handles a click on one of the dialog's buttons.
        /// </summary>
        public delegate void CommonEditorEventHandler(object sender, CommonEditorEventArg e);

        /// <summary>
        /// Raised when the user clicks a button, or closes the dialog from its title bar (as Cancel,
        /// or Close when there is no Cancel button).
        /// </summary>
        public event CommonEditorEventHandler ButtonClicked;

        private readonly Control primaryControl;
        private readonly EditorButtons buttons;
        private readonly Panel contentPanel;
        private readonly FlowLayoutPanel standardButtonPanel;
        private readonly FlowLayoutPanel userButtonPanel;
        private readonly FlowLayoutPanel checkBoxPanel;
        private bool closingFromButton;
        private int drawingSuspended;

        public CommonEditorDialog(Control control, string title, EditorButtons buttons)
            : this(control, title, buttons, EditorButton.Cancel, EditorButton.OK)
        {
        }

        public CommonEditorDialog(Control control, string title, EditorButtons buttons,
                                  EditorButton cancelButton, EditorButton acceptButton)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            primaryControl = control;
            this.buttons = buttons;

            SuspendLayout();

            Text = title ?? string.Empty;
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            KeyPreview = true;

            contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(Gap) };
            var buttonBar = new TableLayoutPanel
            {
                Dock = DockStyle.Bottom,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 3,
                RowCount = 1,
                Padding = new Padding(Gap, 0, Gap, Gap)
            };
            buttonBar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            buttonBar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            checkBoxPanel = NewFlowPanel(FlowDirection.LeftToRight);
            userButtonPanel = NewFlowPanel(FlowDirection.LeftToRight);
            standardButtonPanel = NewFlowPanel(FlowDirection.LeftToRight);
            standardButtonPanel.Anchor = AnchorStyles.Right;
            buttonBar.Controls.Add(checkBoxPanel, 0, 0);
            buttonBar.Controls.Add(userButtonPanel, 1, 0);
            buttonBar.Controls.Add(standardButtonPanel, 2, 0);

            // Buttons in the usual order: Yes No OK Cancel Retry Apply Close Help.
            AddStandardButton(EditorButtons.Yes, EditorResult.Yes, "&Yes");
            AddStandardButton(EditorButtons.No, EditorResult.No, "&No");
            AddStandardButton(EditorButtons.OK, EditorResult.OK, "OK");
            AddStandardButton(EditorButtons.Cancel, EditorResult.Cancel, "Cancel");
            AddStandardButton(EditorButtons.Retry, EditorResult.Retry, "&Retry");
            AddStandardButton(EditorButtons.Apply, EditorResult.Apply, "&Apply");
            AddStandardButton(EditorButtons.Close, EditorResult.Close, "Close");
            if ((buttons & EditorButtons.Help) != 0)
            {
                var helpButton = NewButton("&Help");
                helpButton.Click += OnHelpButtonClick;
                standardButtonPanel.Controls.Add(helpButton);
            }

            AcceptButton = FindButton(acceptButton == EditorButton.OK ? EditorResult.OK : EditorResult.Cancel)
                           ?? FindButton(EditorResult.Yes) ?? FindButton(EditorResult.Close);
            CancelButton = FindButton(cancelButton == EditorButton.Cancel ? EditorResult.Cancel : EditorResult.OK)
                           ?? FindButton(EditorResult.No) ?? FindButton(EditorResult.Close);
            if (CancelButton != null)
            {
                // The form gives its cancel button the Cancel result, which would close the dialog
                // before ButtonClicked handlers could keep it open.
                CancelButton.DialogResult = DialogResult.None;
            }

            Size controlSize = new Size(Math.Max(control.Width, control.MinimumSize.Width),
                                        Math.Max(control.Height, control.MinimumSize.Height));
            control.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(control);

            Controls.Add(contentPanel);
            Controls.Add(buttonBar);
            contentPanel.BringToFront();

            int barHeight = buttonBar.GetPreferredSize(Size.Empty).Height;
            ClientSize = new Size(Math.Max(controlSize.Width + 2 * Gap, buttonBar.GetPreferredSize(Size.Empty).Width),
                                  controlSize.Height + 2 * Gap + barHeight);
            MinimumSize = Size;

            ResumeLayout(true);
        }

        /// <summary>
        /// The control the dialog hosts.
        /// </summary>
        public Control PrimaryControl
        {
            get { return primaryControl; }
        }

        /// <summary>
        /// Put before the help topic of the hosted control when the control asks for a prefix.
        /// </summary>
        public string HelpPrefix { get; set; }

        /// <summary>
        /// Puts a button of the caller's in the button row, left of the dialog's own buttons.
        /// </summary>
        /// <param name="button">The button; the caller handles its clicks.</param>
        /// <param name="index">Its place among the caller's buttons.</param>
        public void AddUserButton(Control button, int index)
        {
            AddAt(userButtonPanel, button, index);
        }

        /// <summary>
        /// Enables or disables one of the dialog's own buttons.
        /// </summary>
        public void EnableButton(EditorButtons button, bool enabled)
        {
            Control[] found = standardButtonPanel.Controls.Find(button.ToString(), false);
            if (found.Length > 0)
            {
                found[0].Enabled = enabled;
            }
        }

        /// <summary>
        /// Puts a check box of the caller's at the left of the button row.
        /// </summary>
        public void AddCheckBox(CheckBox checkBox, int index)
        {
            AddAt(checkBoxPanel, checkBox, index);
        }

        /// <summary>
        /// Stops laying out and painting the dialog until <see cref="ResumeDrawing"/>, so a series of
        /// changes shows at once. Calls nest.
        /// </summary>
        public void SuspendDrawing()
        {
            if (drawingSuspended++ == 0)
            {
                SuspendLayout();
                contentPanel.SuspendLayout();
            }
        }

        /// <summary>
        /// Ends a <see cref="SuspendDrawing"/> and repaints the dialog.
        /// </summary>
        public void ResumeDrawing()
        {
            if (drawingSuspended > 0 && --drawingSuspended == 0)
            {
                contentPanel.ResumeLayout(true);
                ResumeLayout(true);
                if (!IsDisposed)
                {
                    Refresh();
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing from the title bar or Alt+F4 counts as the dialog's cancelling button.
            if (!closingFromButton && e.CloseReason == CloseReason.UserClosing)
            {
                EditorResult result = (buttons & EditorButtons.Cancel) == 0 && (buttons & EditorButtons.Close) != 0
                                          ? EditorResult.Close
                                          : EditorResult.Cancel;
                var args = RaiseButtonClicked(result);
                e.Cancel = args.Cancel;
                if (!args.Cancel)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            closingFromButton = false;
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Message boxes shown over the dialog are owned by it. They are let go here, on the
            // dialog's thread: left to their finalizers, they would lay the dialog out on the
            // finalizer thread, which Mono's GDI+ does not survive.
            foreach (Form owned in OwnedForms)
            {
                owned.Owner = null;
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && primaryControl.Parent == contentPanel)
            {
                // The hosted control belongs to the caller, who may show it again.
                contentPanel.Controls.Remove(primaryControl);
            }
            base.Dispose(disposing);
        }

        private static FlowLayoutPanel NewFlowPanel(FlowDirection direction)
        {
            return new FlowLayoutPanel
            {
                FlowDirection = direction,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                Margin = new Padding(0),
                Anchor = AnchorStyles.Left
            };
        }

        private static System.Windows.Forms.Button NewButton(string text)
        {
            return new System.Windows.Forms.Button
            {
                Text = text,
                AutoSize = true,
                MinimumSize = new Size(75, 23),
                Margin = new Padding(Gap / 2, Gap, Gap / 2, 0)
            };
        }

        private void AddStandardButton(EditorButtons flag, EditorResult result, string text)
        {
            if ((buttons & flag) == 0)
            {
                return;
            }

            var button = NewButton(text);
            button.Name = flag.ToString();
            button.Tag = result;
            button.Click += OnStandardButtonClick;
            standardButtonPanel.Controls.Add(button);
        }

        private IButtonControl FindButton(EditorResult result)
        {
            foreach (Control control in standardButtonPanel.Controls)
            {
                if (control.Tag is EditorResult && (EditorResult)control.Tag == result)
                {
                    return (IButtonControl)control;
                }
            }
            return null;
        }

        private static void AddAt(FlowLayoutPanel panel, Control control, int index)
        {
            control.Margin = new Padding(Gap / 2, Gap, Gap / 2, 0);
            panel.Controls.Add(control);
            panel.Controls.SetChildIndex(control, Math.Max(0, Math.Min(index, panel.Controls.Count - 1)));
        }

        private CommonEditorEventArg RaiseButtonClicked(EditorResult result)
        {
            var args = new CommonEditorEventArg(result);
            if (ButtonClicked != null)
            {
                ButtonClicked(this, args);
            }
            log.DebugFormat("'{0}': {1} clicked{2}", Text, result, args.Cancel ? ", cancelled" : string.Empty);
            return args;
        }

        private void OnStandardButtonClick(object sender, EventArgs e)
        {
            var result = (EditorResult)((Control)sender).Tag;
            var args = RaiseButtonClicked(result);
            if (args.Cancel || result == EditorResult.Apply)
            {
                return;
            }

            closingFromButton = true;
            DialogResult = ToDialogResult(result);
            if (!Modal)
            {
                Close();
            }
        }

        private static DialogResult ToDialogResult(EditorResult result)
        {
            switch (result)
            {
                case EditorResult.OK:
                    return DialogResult.OK;
                case EditorResult.Yes:
                    return DialogResult.Yes;
                case EditorResult.No:
                    return DialogResult.No;
                case EditorResult.Retry:
                    return DialogResult.Retry;
                default:
                    return DialogResult.Cancel;
            }
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            var helpTopic = primaryControl as IHelpTopic;
            if (helpTopic == null)
            {
                return;
            }

            string topic = helpTopic.Topic;
            var helpPrefix = primaryControl as IHelpPrefix;
            if (helpPrefix != null && helpPrefix.HasPrefix && !string.IsNullOrEmpty(HelpPrefix))
            {
                topic = HelpPrefix + topic;
            }
            Elvizo.ESD.Controls.HelpLauncher.ShowTopic(this, topic);
        }
    }
}

/*
 * Shows a modal history dialog around a supplied history control, which is either a tabbed
 * `ExecutionHistoryControl` or a single `JobHistoryControl`. `Show` first wires a shared
 * `ExecutionHistoryModel` into that control, then builds the dialog through the factory and adds a
 * Refresh button and an auto-refresh check box. The dialog's `Load` event restores the saved size,
 * location and window state. Only after that does it attach the handlers that persist those values
 * under the constant setting keys. When the dialog returns Cancel, the control is shut down and
 * those handlers are detached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SAL = Elvizo.ESD.SAL.Services;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;


namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public class ExecutionHistory
    {
        #region private Data Members

        private const string formLocationX = "ExecutionHistory.Location.X";
        private const string formLocationY = "ExecutionHistory.Location.Y";
        private const string formWidth = "ExecutionHistory.Width";
        private const string formHeight = "ExecutionHistory.Height";
        private const string formWindowState = "ExecutionHistory.WindowState";

        private readonly CommonEditorDialogFactory commonEditorDialogFactory;

        /// <summary>
        /// Replaced on every `Show` call by a fresh dialog from the factory; the handlers below
        /// always refer to the latest one.
        /// </summary>
        private CommonEditorDialog executionHistoryDialog = null;
        private ExecutionHistoryControl executionHistoryControl;
        private JobHistoryControl jobHistoryControl;
        private ExecutionHistoryModel executionModel;
        private Button refreshButton;
        /// <summary>
        /// Created once and reused by later `Show` calls, so its initial `Checked` value is taken
        /// from the model only on first creation.
        /// </summary>
        private CheckBox _refreshCheckBox;
        /// <summary>
        /// Set by `Initialize` and read by the Refresh button to choose which control to reload. It
        /// stays at its previous value when the control is of neither known type.
        /// </summary>
        private bool showProcessFlowHistory = false;
        #endregion

        #region Public Members

        /// <summary>
        /// Write-only; a model assigned before `Show` is kept, otherwise `Initialize` creates one.
        /// </summary>
        public ExecutionHistoryModel ExecutionHistoryModel
        {
            set { this.executionModel = value; }
        }

        #endregion 

        /// <summary>
        /// Instantiates an object of ExecutionHistory
        /// </summary>
        /// <param name="dialogFactory">an instance of CommonEditorDialogFactory</param>
        public ExecutionHistory(CommonEditorDialogFactory dialogFactory)
        {
            this.commonEditorDialogFactory = dialogFactory;
        }

        /// <summary>
        /// Shows the Execution History dialog
        /// </summary>
        public void Show(UserControl historyControl )
        {
	        // Runs before the dialog is built so the control already holds the model and its data
	        // when it is placed in the dialog.
	        this.Initialize(historyControl);

            this.executionHistoryDialog = commonEditorDialogFactory.CreateCommonEditorDialog(historyControl, Resources.ExecutionHistoryString, EditorButtons.Cancel | EditorButtons.Help);

            // The button is built and subscribed only once, so repeated `Show` calls do not stack
            // extra `Click` handlers on it.
            if (this.refreshButton == null)
            {
                this.refreshButton = new Button();
                this.refreshButton.Click += new EventHandler(refreshButton_Click);
                this.refreshButton.Text = Resources.RefreshString;
            }

            this.executionHistoryDialog.AddUserButton(refreshButton, 0);

            if (this._refreshCheckBox == null)
            {
                this._refreshCheckBox = new CheckBox();
                this._refreshCheckBox.AutoSize = true;
                this._refreshCheckBox.Location = new System.Drawing.Point(16, 8);
                if (executionModel != null)
                {
                    this._refreshCheckBox.Checked = executionModel.IsAutoRefreshEnabled;
                }
                this._refreshCheckBox.Text = Resources.EnableAutoRefresh;
                this._refreshCheckBox.Click += new EventHandler(RefreshCheckBox_Click);
            }
            this.executionHistoryDialog.AddCheckBox(this._refreshCheckBox, 0);

            this.executionHistoryDialog.StartPosition = FormStartPosition.CenterScreen;
            this.executionHistoryDialog.MaximizeBox = true;
            this.executionHistoryDialog.MinimizeBox = true;
            // `Load` is subscribed on each new dialog instance; restoring geometry there happens
            // just before first display.
            this.executionHistoryDialog.Load += new EventHandler(executionHistoryDialog_Load);

            // `ShowDialog` blocks until the dialog closes, so `ShutDown` runs only after the user
            // leaves it with Cancel; other results skip it.
            if( this.executionHistoryDialog.ShowDialog() == DialogResult.Cancel )
            {
                this.ShutDown(historyControl);
            }
        }

        /// <summary>
        /// `CheckBox` toggles `Checked` before raising `Click`, so this copies the new state into
        /// the model.
        /// </summary>
        private void RefreshCheckBox_Click(object sender, EventArgs e)
        {
            bool autoRefreshChecked = this._refreshCheckBox.Checked;
            this.executionModel.IsAutoRefreshEnabled = autoRefreshChecked;
        }

        private void Initialize(UserControl historyControl)
        {
            if (this.executionModel == null)
            {
                this.executionModel = new ExecutionHistoryModel();
            }
            // A new plug-in context is built on every `Show`. Whatever `EventMediator` holds at
            // this moment is passed into it, so that property has to be assigned beforehand to
            // take effect.
            IPlugInContext context = PlugInContextFactory.Create(new ViewStateImpl(false, true), commonEditorDialogFactory, EventMediator);
            this.executionModel.Context = context;
            this.executionModel.Initialize();

            // The tabbed control receives the model and loads both of its tabs. A
            // `JobHistoryControl` receives the model in its details pane and is loaded directly.
            // Any other control type gets no wiring.
            if (historyControl is ExecutionHistoryControl)
            {
                this.executionHistoryControl = historyControl as ExecutionHistoryControl;
                this.executionHistoryControl.Model = executionModel;
                this.executionHistoryControl.Initialize();
                this.showProcessFlowHistory = true;
            }
            else if (historyControl is JobHistoryControl)
            {
                this.jobHistoryControl = historyControl as JobHistoryControl;
                this.jobHistoryControl.ExecutionDetails.Model = this.executionModel;
                this.jobHistoryControl.LoadData(this.executionModel);
                this.showProcessFlowHistory = false;
            }
        }

        private void ShutDown(UserControl historyControl)
        {
            if (historyControl is ExecutionHistoryControl)
            {
                this.executionHistoryControl.ShutDown();
            }
            else if (historyControl is JobHistoryControl)
            {
                this.jobHistoryControl.ShutDown();
            }

            // Removing a freshly created delegate works because delegates compare equal by target
            // and method. If `Load` never ran, these removals do nothing.
            this.executionHistoryDialog.Resize -= new EventHandler(this.executionHistoryDialog_Resize);
            this.executionHistoryDialog.SizeChanged -= new EventHandler(this.executionHistoryDialog_SizeChanged);
            this.executionHistoryDialog.Move -= new EventHandler(this.executionHistoryDialog_Move);
        }

        public IEventMediator EventMediator { get; set; }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // For the tabbed control, `Refresh` reloads only the tab that is currently selected.
            if (showProcessFlowHistory)
            {
                this.executionHistoryControl.Refresh();
            }
            else
            {
                this.jobHistoryControl.LoadData(this.executionModel);
            }
        }

        private void executionHistoryDialog_Load(object sender, EventArgs e)
        {
            // The dialog's current width and height serve as defaults, so the size is unchanged
            // when nothing has been saved yet.
            Size formSize = new Size(Settings.LoadIntSetting(formWidth, this.executionHistoryDialog.Width), Settings.LoadIntSetting(formHeight, this.executionHistoryDialog.Height));
            this.executionHistoryDialog.Size = formSize;

            Point formLocation = new Point();
            // -1 marks a location that was never saved. Only X is tested, so a saved X of 200 with
            // no saved Y yields a location of (200, -1).
            formLocation.X = Settings.LoadIntSetting(formLocationX, -1);
            formLocation.Y = Settings.LoadIntSetting(formLocationY, -1);
            if (formLocation.X != -1)
            {
                this.executionHistoryDialog.Location = formLocation;
            }

            string state = Settings.LoadSetting(formWindowState, FormWindowState.Normal.ToString());
            // `Enum.Parse` throws if the saved string is not a `FormWindowState` name. The default
            // "Normal" always parses.
            this.executionHistoryDialog.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), state);

            // The save handlers are attached after restoring, so applying the saved values does
            // not write them straight back.
            this.executionHistoryDialog.Resize += new EventHandler(this.executionHistoryDialog_Resize);
            this.executionHistoryDialog.SizeChanged += new EventHandler(this.executionHistoryDialog_SizeChanged);
            this.executionHistoryDialog.Move += new EventHandler(this.executionHistoryDialog_Move);
        }

        private void executionHistoryDialog_Move(object sender, EventArgs e)
        {
            // Only the normal-state position is saved, so the maximized or minimized position
            // never overwrites the restore position.
            if (this.executionHistoryDialog.WindowState == FormWindowState.Normal)
            {
                Settings.SaveSetting(formLocationX, this.executionHistoryDialog.Location.X);
                Settings.SaveSetting(formLocationY, this.executionHistoryDialog.Location.Y);
            }
        }

        private void executionHistoryDialog_SizeChanged(object sender, EventArgs e)
        {
            if (this.executionHistoryDialog.WindowState == FormWindowState.Normal)
            {
                Settings.SaveSetting(formWidth, this.executionHistoryDialog.Width);
                Settings.SaveSetting(formHeight, this.executionHistoryDialog.Height);
            }
        }

        private void executionHistoryDialog_Resize(object sender, EventArgs e)
        {
            // A minimized state is never saved, so the dialog never reopens minimized.
            if (this.executionHistoryDialog.WindowState == FormWindowState.Maximized || this.executionHistoryDialog.WindowState == FormWindowState.Normal)
            {
                Settings.SaveSetting(formWindowState, this.executionHistoryDialog.WindowState.ToString());
            }
        }
    }
}

/*
 * Shows a list of notification definitions in a four-column grid and lets the user add, modify or
 * remove them through one editor dialog. Assigning Notifications adds one data-source row per
 * definition and keeps the definition object in that row's Tag. Reading Notifications rebuilds the
 * array from those Tags in row order. Add and Modify share a lazily created editor dialog that
 * wraps a single NotificationControl, so FormFactory must be set before the first edit. Dirty
 * becomes true after any accepted add, modify or remove, and nothing in this class resets it.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using log4net;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Elvizo.ESD.Common.Applications.Editing.Flows.Notifications;
using Elvizo.ESD.Controls;
using Elvizo.ESD.CM;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using Button = System.Windows.Forms.Button;
using UserControl = Elvizo.ESD.Controls.UserControl;

namespace Elvizo.ESD.Dataflows.Options.Notification
{
    [HelpTopic("Set_Notifications.html")]
    public class NotificationListControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NotificationListControl));

        /// <summary>
        /// Used by CreateEditorForm and by the preview handler. Only a setter exists, so the owner
        /// must assign it before the user adds, modifies or previews.
        /// </summary>
        private CommonEditorDialogFactory formFactory;
        /// <summary>
        /// One editor instance is reused for every add and modify. Its NotificationDefinition holds
        /// the definition currently being edited.
        /// </summary>
        private NotificationControl notificationControl;
        /// <summary>
        /// Null until the first add or modify, then reused for the life of the control.
        /// </summary>
        private CommonEditorDialog editorForm;
        /// <summary>
        /// Matches the grid only right after the Notifications getter or setter has run.
        /// </summary>
        private NotificationDefinition[] notifications;
        private bool dirty;

        private IContainer components;
        private Button addButton;
        private Button modifyButton;
        private Button removeButton;
        private UltraDataSource notificationsDataSource;
        private Grid notificationsGrid;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>Constructor</summary>
        public NotificationListControl()
        {
            // Modify and Remove stay disabled until a grid row is selected, which
            // notificationsGrid_AfterSelectChange handles.
            InitializeComponent();

            notificationControl = new NotificationControl();
            // The provider's type also decides which service previewButton_Click calls. Only
            // ProcessFlowNotificationUIListProvider selects the process flow service.
            notificationControl.ListProvider = new NotificationUIListProvider();
            removeButton.Enabled = false;
            modifyButton.Enabled = false;
        }

        /// <summary>Initializes the control with a ListProvider</summary>
        public NotificationListControl(INotificationUIListProvider listProvider)
        {
            InitializeComponent();

            notificationControl = new NotificationControl();
            notificationControl.ListProvider = listProvider;
            removeButton.Enabled = false;
            modifyButton.Enabled = false;
        }

        public CommonEditorDialogFactory FormFactory
        {
            set { formFactory = value; }
        }

        /// <summary>Gets/Sets the list of notifications in the table</summary>
        public NotificationDefinition[] Notifications
        {
            // The array is rebuilt from the grid on every read, so the returned array reflects all
            // adds, edits and removals made so far.
            get
            {
                // Save the notifications that are in DataSource
                SaveNotifications();
                return notifications;
            }
            set
            {
                // LoadNotifications appends rows and does not clear the data source. Assigning a
                // second time therefore keeps the earlier rows as well.
                notifications = value;
                // Load the notification into the DataSource
                LoadNotifications();
            }
        }

        /// <summary>Gets True if the Notifications was changed</summary>
        public bool Dirty
        {
            get { return dirty; }
        }

        private void LoadNotifications()
        {
            // A null array leaves the grid unchanged.
            if (notifications != null)
            {
                foreach (NotificationDefinition notificationDefinition in notifications)
                {
                    // Add a row into UltraDataSource
                    UltraDataRow newRow = notificationsDataSource.Rows.Add();
                    UpdateDataSource(newRow, notificationDefinition);
                }
            }
        }

        private void SaveNotifications()
        {
            // Get a list of notifications from UltraDataSource
            // Associate the row with the notification
            notifications = new NotificationDefinition[notificationsDataSource.Rows.Count];

            // The array length equals the row count and each row fills the slot at its Index, so
            // data-source order is kept. Every row gets its Tag from UpdateDataSource.
            foreach (UltraDataRow row in notificationsDataSource.Rows)
            {
                // Save the notification from Tag
                notifications[row.Index] = (NotificationDefinition)row.Tag;
            }
        }

        /// <summary>Remove a notification from the list</summary>
        private void RemoveSelectedNotification()
        {
            // The buttons can stay enabled with no active row, so this guard is what protects
            // against having nothing selected.
            if (notificationsGrid.ActiveRow == null)
            {
                // Show user a message box to ask for row selection
                MessageBox.Show(Properties.Resources.SelectRowToRemove,
                    Properties.Resources.Notification);
                return;
            }

            // Get the active row and its Data Row
            UltraGridRow currentRow = notificationsGrid.ActiveRow;
            // Remove row from the DataSource
            notificationsDataSource.Rows.RemoveAt(currentRow.ListIndex);

            // If the table is empty, then Remove and Modify buttons are disabled
            if (notificationsDataSource.Rows.Count == 0)
            {
                // The buttons are disabled only when the list becomes empty. Otherwise they stay
                // enabled and rely on the ActiveRow checks.
                modifyButton.Enabled = false;
                removeButton.Enabled = false;
            }
            dirty = true;
        }

        /// <summary>Edit a notification in the list</summary>
        private void ModifySelectedNotification()
        {
            // If no row is selected, show a message box
            if (notificationsGrid.ActiveRow == null)
            {
                // show user a message box to ask for row selection
                MessageBox.Show(Properties.Resources.SelectRowToModify, Properties.Resources.Notifications);
                return;
            }

            // Get the active row and its Data Row
            UltraGridRow currentRow = notificationsGrid.ActiveRow;
            // ListIndex maps the grid row to its data-source row. Header clicks can sort the grid,
            // so the visible position may differ from the data-source position.
            UltraDataRow dataRow = notificationsDataSource.Rows[currentRow.ListIndex];
            // Get the notification associated with this row
            NotificationDefinition editNotification = dataRow.Tag as NotificationDefinition;

            // The dialog is built on first use only, so CreateEditorForm needs formFactory at that
            // moment.
            if (editorForm == null)
            {
                CreateEditorForm();
            }
            // The editor works on a copy, so Cancel leaves the row's Tag untouched. On OK, the
            // edited copy replaces the Tag through UpdateDataSource.
            try
            {
                // Set the current selected notification to the control
                notificationControl.NotificationDefinition = editNotification.Copy();
                // Show up the form
                editorForm.ShowDialog();
                // Update the DataSource is select OK button
                if (editorForm.DialogResult == DialogResult.OK)
                {
                    // Rewrites all four cells and swaps in the edited definition as the row's Tag.
                    UpdateDataSource(dataRow, notificationControl.NotificationDefinition);
                    dirty = true;
                }
            }
            catch (Exception ex)
            {
                // Failures while copying, showing or updating are logged and reported, and the row
                // keeps its previous state.
                log.Error("Modify selected notification", ex);
                MessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Builds the OK/Cancel dialog around notificationControl and hooks OK validation. It also
        /// inserts a Preview button at user-button position 0.
        /// </summary>
        private void CreateEditorForm()
        {
            // Create the editor form and the Preview button
            editorForm = formFactory.CreateCommonEditorDialog(notificationControl,
                Properties.Resources.Notification,
                EditorButtons.Cancel | EditorButtons.OK);

            // Subscribe to the OK/Cancel button event
            editorForm.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(editorForm_ButtonClicked);

            // Create the Preview button
            Button previewButton = new Button();

            // The handler previews whatever is currently in notificationControl, including unsaved
            // edits.
            previewButton.Click += new EventHandler(previewButton_Click);
            previewButton.Text = Properties.Resources.PreviewButtonText;
            editorForm.AddUserButton(previewButton, 0);
        }

        /// <summary>Update the Ultra Data Row with the notification values</summary>
        private void UpdateDataSource(UltraDataRow row, NotificationDefinition notificationDefinition)
        {
            // Update the destinations
            row["destinations"] = String.Join("; ", notificationDefinition.destinations);

            // Update the eventTypes
            StringBuilder eventTypes = new StringBuilder();
            // Each event type is followed by a space, so types A and B produce "A B ".
            // Destinations are joined with "; ", so d1 and d2 give "d1; d2". The row keys match
            // the data columns declared in InitializeComponent.
            foreach (EventType eventType in notificationDefinition.eventTypes)
            {
                eventTypes.Append(eventType + " ");
            }
            row["eventTypes"] = eventTypes.ToString();

            // Update the subjectTemplateField
            row["subjectTemplateField"] = notificationDefinition.subjectTemplate;

            // Update the messageTemplateField
            row["messageTemplateField"] = notificationDefinition.messageTemplate;

            // Store the notification to Tag for each row
            row.Tag = notificationDefinition;
        }

        #region Events

        private void previewButton_Click(object sender, EventArgs e)
        {
            // Nothing is previewed unless the editor's current data passes validation.
            if (!notificationControl.ValidateData())
            {
                return;
            }
            try
            {
                Elvizo.ESD.SAL.DataTypes.Notification previewNotification;
                // The process flow provider previews through the process flow service, and every
                // other provider uses the job service.
                if (notificationControl.ListProvider is ProcessFlowNotificationUIListProvider)
                {
                    previewNotification = ServiceFacade.Instance.ProcessflowService.
                        PreviewNotification(notificationControl.NotificationDefinition);
                }
                else
                {
                    previewNotification = ServiceFacade.Instance.JobService.
                        PreviewNotification(notificationControl.NotificationDefinition);
                }

                // The preview opens in its own dialog with only a Cancel button. The editor dialog
                // stays open underneath it.
                formFactory.CreateCommonEditorDialog(new NotificationPreviewControl(previewNotification),
                     Properties.Resources.NotificationPreviewTitle,
                     EditorButtons.Cancel).ShowDialog();
            }
            catch (Exception ex)
            {
                // A fixed server exception class prefix is stripped from the message so only the
                // server's text is shown.
                MessageBox.Show(ex.Message.Replace("com.g1.dcg.server.notification.NotificationException: ",
                    String.Empty),
                    Properties.Resources.Notifications,
                    MessageButtons.OK,
                    MessageIcon.Error);
            }
        }

        /// <summary>
        /// Both buttons are enabled on any selection change, whatever the new selection is.
        /// </summary>
        private void notificationsGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            removeButton.Enabled = true;
            modifyButton.Enabled = true;
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // The row is removed only after the user confirms with Yes.
            if (MessageBox.Show(Properties.Resources.AreYouSureRemove,
                Properties.Resources.Notifications,
                MessageButtons.YesNo,
                MessageIcon.Question) == MessageResult.Yes)
            {
                RemoveSelectedNotification();
            }
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            ModifySelectedNotification();
        }

        /// <summary>
        /// A new blank definition is edited directly, with no copy. On Cancel, nothing is added to
        /// the grid.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            if (editorForm == null)
            {
                CreateEditorForm();
            }

            // Create a new notification
            NotificationDefinition newNotification = new NotificationDefinition();
            // Set the new created notification to the control
            notificationControl.NotificationDefinition = newNotification;

            // Show the form
            editorForm.ShowDialog();

            // Validation in editorForm_ButtonClicked has already passed when OK is the result.
            if (editorForm.DialogResult == DialogResult.OK)
            {
                UltraDataRow newRow = notificationsDataSource.Rows.Add();
                UpdateDataSource(newRow, notificationControl.NotificationDefinition);
                dirty = true;
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps the dialog open, so an OK result always means the data validated.
        /// </summary>
        private void editorForm_ButtonClicked(object sender, CommonEditorEventArg e)
        {
            // If OK button is clicked, validate the data
            // if not valid, don't close the form
            if (e.ButtonClicked == EditorResult.OK)
            {
                if (!notificationControl.ValidateData())
                {
                    // Cancel the event and return so the form won't close
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// A double-click behaves the same as the Modify button, including the active-row check.
        /// </summary>
        private void notificationsGrid_RowDoubleClicked(object sender, RowDoubleClickEventArgs e)
        {
            ModifySelectedNotification();
        }

        #endregion

        /// <summary>
        /// Captions are set by column index 0 to 3. This follows the order of destinations,
        /// eventTypes, subject and message defined in InitializeComponent.
        /// </summary>
        private void notificationsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            notificationsGrid.DisplayLayout.Bands[0].Columns[0].Header.Caption =
                Properties.Resources.ToCaption;
            notificationsGrid.DisplayLayout.Bands[0].Columns[1].Header.Caption =
                Properties.Resources.EventsCaption;
            notificationsGrid.DisplayLayout.Bands[0].Columns[2].Header.Caption =
                Properties.Resources.SubjectCaption;
            notificationsGrid.DisplayLayout.Bands[0].Columns[3].Header.Caption =
                Properties.Resources.MessageCaption;
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Declares the "notifications" band with four columns whose keys UpdateDataSource writes
        /// to. It also makes the grid read-only, single-row-select and sortable by header click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("destinations");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("eventTypes");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("subjectTemplateField");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("messageTemplateField");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationListControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("notifications", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("destinations");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("eventTypes");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("subjectTemplateField");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("messageTemplateField");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.notificationsDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.notificationsGrid = new Elvizo.ESD.Controls.Grid();
            this.removeButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.notificationsDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.notificationsGrid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notificationsDataSource
            // 
            this.notificationsDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4});
            this.notificationsDataSource.Band.Key = "notifications";
            // 
            // notificationsGrid
            // 
            this.notificationsGrid.AllowDrop = true;
            resources.ApplyResources(this.notificationsGrid, "notificationsGrid");
            this.notificationsGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.notificationsGrid.DataSource = this.notificationsDataSource;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this.notificationsGrid.DisplayLayout.Appearance = appearance1;
            this.notificationsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 130;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 125;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 157;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Width = 169;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
            this.notificationsGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.notificationsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.notificationsGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.notificationsGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            this.notificationsGrid.DisplayLayout.Override.CellAppearance = appearance2;
            this.notificationsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.notificationsGrid.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            this.notificationsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.notificationsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.notificationsGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.notificationsGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.notificationsGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            this.notificationsGrid.DisplayLayout.Override.TemplateAddRowCellAppearance = appearance3;
            this.notificationsGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.Scroll;
            this.notificationsGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.notificationsGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.notificationsGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.notificationsGrid.Name = "notificationsGrid";
            this.tableLayoutPanel1.SetRowSpan(this.notificationsGrid, 4);
            this.notificationsGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.notificationsGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.notificationsGrid.RowDoubleClicked += new Elvizo.ESD.Controls.Grid.RowDoubleClickedEventHandler(this.notificationsGrid_RowDoubleClicked);
            this.notificationsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.notificationsGrid_InitializeLayout);
            this.notificationsGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.notificationsGrid_AfterSelectChange);
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.removeButton.Name = "removeButton";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // modifyButton
            // 
            resources.ApplyResources(this.modifyButton, "modifyButton");
            this.modifyButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.addButton.Name = "addButton";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.notificationsGrid, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.removeButton, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.modifyButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // NotificationListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(700, 365);
            this.Name = "NotificationListControl";
            ((System.ComponentModel.ISupportInitialize)(this.notificationsDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.notificationsGrid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

using Elvizo.ESD.CM;
using System.Windows.Forms;

using Elvizo.ESD.Controls;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Dataflows.Options;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Dataflows.Options.Notification;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Common.Applications.Editing.Flows.Notifications;

namespace Elvizo.ESD.Dataflows.Options
{
    /// <summary>
    /// Class to manage Notifications dialog
    /// </summary>
    public class NotificationsView
    {
        /// <summary>
        /// Building this object shows the modal dialog at once and applies the result before the
        /// constructor returns.
        /// </summary>
        private NotificationListControl control;
        private Dataflow dataflow;
        private IFlow processFlow;        
        private bool dirty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataflow">The Dataflow data object</param>
        /// <param name="formFactory">Form factory to allow API access</param>
        public NotificationsView(Dataflow dataflow, CommonEditorDialogFactory formFactory)
        {
            dirty = false;
            control = new NotificationListControl();
            control.FormFactory = formFactory;
            this.dataflow = dataflow;
            // The control starts from the metadata's own notification collection.
            control.Notifications = this.dataflow.Metadata.Notifications;
            CommonEditorDialog listForm = formFactory.CreateCommonEditorDialog(control, Resources.Notifications,
                EditorButtons.OK | EditorButtons.Cancel | EditorButtons.Help);
            
            //if we've canceled that's okay, the dirty flag will handle it.. don't apply changes.. 
            if (listForm.ShowDialog() == DialogResult.OK)
            {
                // The notifications are written back only on OK. On Cancel the metadata is not
                // reassigned and Dirty stays false.
                this.dataflow.Metadata.Notifications = control.Notifications;
                dirty = control.Dirty;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="processFlow">The Process Flow data object</param>
        /// <param name="formFactory">Form factory to allow API access</param>
        public NotificationsView(IFlow processFlow, CommonEditorDialogFactory formFactory)
        {
            dirty = false;
            // Process flows use their own list provider, while dataflows use the control's default
            // one.
            control = new NotificationListControl(new ProcessFlowNotificationUIListProvider());
            control.FormFactory = formFactory;
            this.processFlow = processFlow;
            control.Notifications = this.processFlow.Metadata.Notifications;
            CommonEditorDialog listForm = formFactory.CreateCommonEditorDialog(control, Resources.Notifications, EditorButtons.OK | EditorButtons.Cancel | EditorButtons.Help);

            //if we've canceled that's okay, the dirty flag will handle it.. don't apply changes.. 
            if (listForm.ShowDialog() == DialogResult.OK)
            {
                this.processFlow.Metadata.Notifications = control.Notifications;
                dirty = control.Dirty;
            }
        }

        /// <summary>
        /// Sets/returns true if the notification list was changed (need to save changes)
        /// </summary>
        public bool Dirty
        {
            // This is true only when the dialog closed with OK and the control reported changes.
            get
            {
                return dirty;
            }
        }

        //don't use this event.. see above comment with the .ShowDialog
        private void listForm_ButtonClicked(object sender, CommonEditorEventArg e)
        {
            dataflow.Metadata.Notifications = control.Notifications;
            dirty = control.Dirty;
        }

    }
}

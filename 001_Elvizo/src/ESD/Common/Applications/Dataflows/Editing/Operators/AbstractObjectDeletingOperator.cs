using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    /// <summary>
    /// This is a base operator class to raise the delete object event.
    /// </summary>
    public abstract class AbstractObjectDeletingOperator : IDataflowOperator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractObjectDeletingOperator));
        private DataflowObjectDeleteHelper deleteHelper;

        /// <summary>
        /// Subclasses can run a check on the controller and event to see if they can operate on the request.
        /// </summary>
        /// <param name="controller">Controller being operated upon. This should not be null.</param>
        /// <param name="applicationEvent">Event which is invoking the operation. This should not be null.</param>
        /// <returns>True only if the operation can be performed, false otherwise.</returns>
        public abstract bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent);

        /// <summary>
        /// Subclasses will perform the actual logic in this function. 
        /// </summary>
        /// <param name="controller">Controller being operated upon. This should not be null.</param>
        /// <param name="applicationEvent">Event which is invoking the operation. This should not be null.</param>
        /// <returns>True only if the operation was performed, false otherwise.</returns>
        public abstract bool Operate(DataflowController controller, IApplicationEvent applicationEvent);

        /// <summary>
        /// For setting the delete helper object
        /// </summary>
        public DataflowObjectDeleteHelper DeleteHelper
        {
            get { return deleteHelper; }
            set { deleteHelper = value; }
        }

        /// <summary>
        /// This is a helper method to handle the delete object event and broadcast it to intended receivers.
        /// </summary>
        /// <param name="modelObject">The model object. i.e. stage and process</param>
        /// <param name="controller">The DataflowController</param>
        /// <param name="applicationEvent">The event</param>
        public void FireDeleteObjectEvent(object modelObject,
            DataflowController controller,
            IApplicationEvent applicationEvent)
        {
            // DeleteHelper must be set before this call. The delete event fires only after the
            // user confirms.
            ICanvasObject canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(modelObject);

            if (AllowDelete(new[] { canvasObject }, controller, applicationEvent))
            {
                DeleteHelper.FireDeleteObjectEvent(canvasObject);
            }
        }

        /// <summary>
        /// This helper method determines whether the users wants to delete the object or not.
        /// </summary>
        /// <param name="canvasObjects">An array of canvas objects</param>
        /// <param name="controller">The DataflowController</param>
        /// <param name="applicationEvent">the event</param>
        /// <returns>True for allowing to delete; otherwise false.</returns>
        public bool AllowDelete(ICanvasObject[] canvasObjects, DataflowController controller, IApplicationEvent applicationEvent)
        {
            
            // Always asks the user. A single object gets the "this item" wording; any other count,
            // including zero, gets "these items".
            string caption = null;

            if (canvasObjects.Length == 1)
            {

                caption = string.Format(
                    Properties.Resources.DeleteConfirm,
                    Properties.Resources.ThisItem);
            }
            else
            {

                caption = string.Format(
                    Properties.Resources.DeleteConfirm,
                    Properties.Resources.TheseItems);
            }

            DialogResult result = MessageBox.Show(caption,
                            Properties.Resources.DeleteConfirmTitle,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);

            // The box offers only Yes and No, so any answer other than No allows the delete.
            if (result == DialogResult.No)
            {
                return false;
            }
            return true;
        }
        private bool HasOnlyInspectionPoints(ICanvasObject[] canvasObjects)
        {
            bool hasOnlyInspectionPoints = true;
            for(int i = 0; i < canvasObjects.Length; ++i)
            {
                if (!(canvasObjects[i] is CanvasInspectionPoint))
                {
                    hasOnlyInspectionPoints = false;
                    break;
                }
            }
            return hasOnlyInspectionPoints;
        }

    }
}

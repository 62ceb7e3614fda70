using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents a Dataflow editor inspection point rename operator. 
    /// </summary>
    public class InspectionPointRenamedOperator : IDataflowOperator
    {
        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="InspectionPointRenamedOperator"/>.
        /// </summary>
        /// <param name="renameValidator">A Rename Validation utility.</param>
        public InspectionPointRenamedOperator(RenameValidator renameValidator)
        {
            this.renameValidator = renameValidator;
        }

        #endregion

        #region -- IDataflowOperator Members --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is InspectionPointRenameEvent;
        }

        /// <summary>
        /// Operates the specified application event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation returns an error and should terminate
        /// the loop; otherwise, false.</returns>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");
            InspectionPointRenameEvent evt = applicationEvent as InspectionPointRenameEvent;
            if (evt != null)
            {
                string newName = evt.NewName;
                string oldName = evt.OldName;

                // Names are compared after trimming, so a blank name or a change only in spaces
                // cancels the rename instead of validating it.
                if (newName.Trim() != string.Empty && oldName.Trim() != newName.Trim())
                {
                    // The validator can set Cancel on the event. The controller is told about the
                    // rename only if it stays false.
                    renameValidator.Validate(controller, evt);
                    if (!evt.Cancel)
                    {
                        DataflowInspectionController dataflowInspectionController =
                            controller.DataflowInspectionController;
                        if (dataflowInspectionController != null)
                        {
                            dataflowInspectionController.OnInspectionPointRenamed(
                                evt.CanvasObject, evt.OldName, evt.NewName);
                        }
                    }
                }
                else
                {
                    // Setting Cancel here tells the sender to drop the rename.
                    evt.Cancel = true;
                }
            }

            // Always returns false, whether the rename was applied, cancelled or skipped.
            return false;
        }

        #endregion

        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (InspectionPointRenamedOperator));

        #endregion

        #region -- Data Members --

        private RenameValidator renameValidator;

        #endregion
    }
}

/*
 * Applies a name typed on the canvas to the model. Operate cancels the event for blank names and
 * for names that equal the old one after trimming; otherwise it runs the injected RenameValidator,
 * which can cancel it. A surviving rename of an embedded-flow stage is handed to listeners through
 * an EmbeddedFlowRenameEvent, which may in turn cancel it. Every other rename updates the
 * controller's stage label and sets the model object's Name. For dataflow nodes it also fires
 * DataflowNodeRenamedEvent, plus a BuiltInRenamedEvent for Input and Output nodes in a flow that
 * has a parent. Operate always returns false.
 */
#region

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using log4net;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.ClientInterfaces;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    public class ObjectRenamedOperator : IDataflowOperator
    {
        private readonly RenameValidator _renameValidator;

        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ObjectRenamedOperator));

        public ObjectRenamedOperator(RenameValidator renameValidator)
        {
            _renameValidator = renameValidator;
        }

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is ObjectRenamedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            Log.Debug("Operate");

            var renameEvent = applicationEvent as ObjectRenamedEvent;
            if (renameEvent != null)
            {
                var newName = renameEvent.NewName;
                var oldName = renameEvent.OldName;

                // Both sides are trimmed before comparing, so renaming "Sort" to " Sort " counts
                // as no change and is cancelled; the untrimmed NewName is what gets applied later.
                if ( newName.Trim() != string.Empty && oldName.Trim() != newName.Trim())
                {
                    // Looked up before validation; node is null when the canvas object's model is
                    // not IViewable, and then only the stage label is renamed.
                    var node = controller.ModelViewAssociation.GetAssociatedModelObject(renameEvent.CanvasObject) as IViewable;

                    _renameValidator.Validate(controller, renameEvent);                

                    // Validate reports rejection only through renameEvent.Cancel, so this check
                    // must come after it.
                    if ( !renameEvent.Cancel)
                    {
                        // A true result means the stage is an embedded flow and that path owns the
                        // outcome, whether listeners accepted or cancelled; the label and Name
                        // updates below are then skipped.
                        if (!HandleEmbeddedFlowRenameChange(controller, node, renameEvent))
                        {
                            controller.RenameStagelabel(renameEvent.OldName, renameEvent.NewName);

                            if (node != null)
                            {
                                node.Name = renameEvent.NewName;

                                var dataflowNode = node as IDataflowNode;
                                if ( dataflowNode != null )
                                {
                                    controller.EventMediator.FireEvent(new DataflowNodeRenamedEvent(renameEvent.OldName, renameEvent.NewName));

                                    HandleBuiltInRenameChange(controller, dataflowNode, renameEvent);
                                }
                            }
                        }
                    }
                }
                else
                {
                    renameEvent.Cancel = true;
                }
            }

            return false;
        }

        private void HandleBuiltInRenameChange(DataflowController controller, IDataflowNode dataflowNode, ObjectRenamedEvent renamedEvent)
        {
            // The BuiltInRenamedEvent carries the parent flow's metadata ID, so without a
            // Parentflow no event is fired.
            var dataflow = controller.Parentflow;
            if (dataflow != null)
            {
                if (dataflowNode is Input || dataflowNode is Output)
                {
                    controller.EventMediator.FireEvent(new BuiltInRenamedEvent(renamedEvent.OldName, 
                                                                               renamedEvent.NewName, 
                                                                               controller.FlowID, 
                                                                               dataflow.Metadata.ID, 
                                                                               controller.Canvas.ID));
                }
            }
        }

        private bool HandleEmbeddedFlowRenameChange(DataflowController controller, IViewable node,
                                                    ObjectRenamedEvent renamedEvent)
        {
            var isEmbeddedFlow = false;

            var stage = node as IDataflowNode;
            if (stage == null)
            {
                return false;
            }

            var stage1 = stage as Stage;
            if (stage1 == null)
            {
                return false;
            }

            // Only Stage instances flagged IsEmbeddedFlow return true; other nodes and viewables
            // return false so the normal rename runs.
            if (stage1.IsEmbeddedFlow)
            {
                isEmbeddedFlow = true;
                // Raise an event so the associated explorer tree can cancel the change if need be.
                var eventBase = new EmbeddedFlowRenameEvent(renamedEvent.OldName, renamedEvent.NewName,
                                                            controller.Canvas.ID, stage1);
                controller.EventMediator.FireEvent(eventBase);
                // A cancelled event cancels the rename and shows a message box; the method still
                // returns true, so no other rename step runs.
                if (eventBase.Cancel)
                {
                    renamedEvent.Cancel = true;
                    MessageBox.Show(Properties.Resources.UniqueNameText,
                                    Properties.Resources.UniqueNameCaption);
                }
            }
            return isEmbeddedFlow;
        }
    }
}

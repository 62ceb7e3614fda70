/*
 * Turns a request to remove a model node into a delete of its canvas node through the inherited
 * FireDeleteObjectEvent.
 */
#region

using Northwoods.Go;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Events;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class RemoveNodeOperator : AbstractObjectDeletingOperator
    {
#pragma warning disable 219
        private static readonly ILog log = LogManager.GetLogger(typeof (RemoveNodeOperator));
#pragma warning restore 219

        #region IDataflowOperator Members

        public override bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var operate = false;
            var removeChannelEvent = applicationEvent as RemoveNodeEvent;
            if (removeChannelEvent != null)
            {
                var dataflowNode = removeChannelEvent.DataflowNode;
                // Nodes held directly by the controller's dataflow qualify; otherwise a node
                // qualifies only if its associated CanvasNode has a CanvasSubGraph as parent, so
                // nodes drawn inside a sub-graph on this canvas are handled too.
                operate = controller.Dataflow.Contains(dataflowNode);
                if (!operate)
                {
                    var node =
                        controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowNode) as CanvasNode;
                    if (node != null && node.Parent != null && node.Parent is CanvasSubGraph)
                    {
                        operate = true;
                    }
                }
            }
            return operate;
        }

        public override bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");
            var removeNodeEvent = applicationEvent as RemoveNodeEvent;
            // Returns false regardless of what the fired delete leads to.
            FireDeleteObjectEvent(removeNodeEvent.DataflowNode, controller, applicationEvent);
            return false;
        }

        #endregion
    }
}

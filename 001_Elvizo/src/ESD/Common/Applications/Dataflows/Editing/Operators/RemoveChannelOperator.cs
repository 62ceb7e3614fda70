/*
 * Turns a request to remove a model channel into a delete of its canvas object through the
 * inherited FireDeleteObjectEvent.
 */
#region

using Northwoods.Go;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class RemoveChannelOperator : AbstractObjectDeletingOperator
    {
#pragma warning disable 219
        private static readonly ILog log = LogManager.GetLogger(typeof (RemoveChannelOperator));
#pragma warning restore 219

        #region IDataflowOperator Members

        public override bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var operate = false;
            var removeChannelEvent = applicationEvent as RemoveChannelEvent;
            if (removeChannelEvent != null)
            {
                var dataflowChannel = removeChannelEvent.Channel;
                // A channel is accepted when the controller's dataflow holds it directly; failing
                // that, it is accepted when its associated CanvasLink has a CanvasSubGraph as
                // parent, the case of channels placed in a sub-graph stage's child dataflow.
                operate = controller.Dataflow.Contains(dataflowChannel);
                if (!operate)
                {
                    var link =
                        controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as CanvasLink;
                    if (link != null && link.Parent != null && link.Parent is CanvasSubGraph)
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
            var removeChannelEvent = applicationEvent as RemoveChannelEvent;
            // Returns false regardless of what the fired delete leads to.
            FireDeleteObjectEvent(removeChannelEvent.Channel, controller, applicationEvent);
            return false;
        }
        #endregion
    }
}

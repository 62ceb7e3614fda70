/*
 * Accepts a DataflowNodeAddedEvent only while its node has no model-view association, so a node
 * that already has a canvas object is not handled a second time.
 */
#region

using Northwoods.Go;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public partial class NodeAddedOperator : IDataflowOperator
    {
        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var allow = false;
            var nodeCreateEvent = applicationEvent as DataflowNodeAddedEvent;
            if (nodeCreateEvent != null)
            {
                // Any other event type leaves allow false.
                allow = !controller.ModelViewAssociation.IsAssociatedModelObject(nodeCreateEvent.DataflowNode);
            }
            return allow;
        }

        #endregion
    }
}

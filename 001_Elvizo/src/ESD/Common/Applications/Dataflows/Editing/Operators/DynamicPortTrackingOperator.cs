/*
 * Keeps the dynamic ports of stages in step with link edits on the dataflow canvas. When a link is
 * pulled off a dynamic port, a DynamicPortTracker records that port and link in portTrackers. When
 * the link is then dropped somewhere else (LinkRelinkedEvent), every tracker is used up. Tracked
 * ports the link no longer uses are removed, and the channel model is moved to the link's new ends
 * with field-change notifications. A relink that would create a cycle is refused with a message
 * and undone instead. When a link object is deleted, its end ports and any ports tracked for it
 * are checked for removal, and resolvingLinks prevents handling the same link again while that is
 * still in progress.
 */
using System;
using System.Collections;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Events;
using log4net;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using System.Collections.Generic;
using Elvizo.ESD.Dataflows.Stages.Models;
using System.Linq;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class DynamicPortTrackingOperator : IDataflowOperator
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(DynamicPortTrackingOperator));
        /// <summary>
        /// Holds trackers across events. Entries are added on LinkRemovedEvent and dropped on
        /// relink, on an undone cyclic relink, or when their link is deleted.
        /// </summary>
        private List<DynamicPortTracker> portTrackers = new List<DynamicPortTracker>();
        /// <summary>
        /// Links whose deletion is currently being handled. A nested ObjectDeletedEvent for the
        /// same link is ignored while the link is in this list.
        /// </summary>
        private ArrayList resolvingLinks = new ArrayList();

        #endregion Fields

        #region Methods

        /// <summary>
        /// These three event types are the only ones that change dynamic ports here; every other
        /// event is declined.
        /// </summary>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is LinkRemovedEvent || applicationEvent is LinkRelinkedEvent ||
                applicationEvent is ObjectDeletedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
                log.Debug("Operate");

                // Used only to log how long the operation took.
                DateTime before = DateTime.Now;

                if (applicationEvent is LinkRemovedEvent)
                {
                    TrackDynamicPort(applicationEvent as LinkRemovedEvent, controller);
                }
                else if (applicationEvent is LinkRelinkedEvent)
                {
                    LinkRelinkedEvent linkRelinkedEvent = applicationEvent as LinkRelinkedEvent;
                    // The cycle check runs after the link has already been moved, so a cycle has
                    // to be undone instead of prevented.
                    bool cycleCreated = controller.Canvas.HasCycle(linkRelinkedEvent.CanvasLink);

                    if (cycleCreated)
                    {
                        CM.MessageBox.Show(Resources.CannotRelinkChannelMsg, Resources.CannotRelinkChannelCaption, MessageButtons.OK, MessageIcon.Warning);

                        ICanvasPort portToDelete;

                        //We need to undo the relink, since we're not letting it go through.
                        if (linkRelinkedEvent.Forwards)
                        {
                            //Get the port we need to delete before undoing the connection
                            portToDelete = linkRelinkedEvent.CanvasLink.ToCanvasPort;

                            //Undo relink
                            linkRelinkedEvent.CanvasLink.ToCanvasPort = linkRelinkedEvent.OriginalEndPort;

                            //Delete port
                            RemoveDynamicPort(controller.ModelViewAssociation, portToDelete);
                        }
                        else
                        {
                            //Get the port we need to delete before undoing the connection
                            portToDelete = linkRelinkedEvent.CanvasLink.FromCanvasPort;

                            //Undo relink
                            linkRelinkedEvent.CanvasLink.FromCanvasPort = linkRelinkedEvent.OriginalStartPort;

                            //Delete port
                            RemoveDynamicPort(controller.ModelViewAssociation, portToDelete);
                        }

                        //Remove the port trackers of the deleted port, since it won't exist anymore, and of the restored port, since it is attached again.
                        ICanvasPort restoredPort = linkRelinkedEvent.Forwards ? linkRelinkedEvent.CanvasLink.ToCanvasPort : linkRelinkedEvent.CanvasLink.FromCanvasPort;
                        // Example: if a link's To end moved from port A to new port B and created
                        // a cycle, B is deleted and A is restored. Trackers for both are dropped
                        // so that neither is removed later.
                        List<DynamicPortTracker> trackersToRemove = portTrackers.FindAll(pt => pt.Port == portToDelete || pt.Port == restoredPort);
                        // Matches are collected first and removed afterwards, because a List<T>
                        // cannot be changed while it is being enumerated.
                        foreach (DynamicPortTracker ptToRemove in trackersToRemove)
                        {
                            portTrackers.Remove(ptToRemove);
                        }
                    }
                    else
                    {
                        //Nothing has to be undone, just do explicit port tracking
                        ResolvePortTracking(applicationEvent as LinkRelinkedEvent, controller);
                    }
                }
                else if (applicationEvent is ObjectDeletedEvent)
                {
                    ResolveLinkDeletion(applicationEvent as ObjectDeletedEvent, controller);
                }

                TimeSpan span = (DateTime.Now - before);
                // The hh:mm:ss format drops fractions of a second, so a run of 250 ms is logged as
                // 00:00:00.
                log.Debug("DynamicPortTrackingOperator time span: " + span.ToString(@"hh\:mm\:ss"));

            // Always returns true, including for events that changed nothing.
            return true;
        }

        /// <summary>
        /// Report ports and canvas ports with no Port model are left alone. For other ports the
        /// node's listeners are notified, and the removal notices fire whether or not
        /// RemoveDynamicPort actually removes the port.
        /// </summary>
        private void CheckRemoveCanvasPort(IModelViewAssociation association, ICanvasPort canvasPort)
        {
            if (canvasPort != null)
            {
                Port port = association.GetAssociatedModelObject(canvasPort) as Port;

                if (port != null && !port.IsReport)
                {
                    bool isInput = port.IsInputPort;
                    IList<ChangeInfo<IField>> fieldInfos; 

                    if (isInput)
                    {
                        // Only input ports report removed fields. Output ports get an empty list,
                        // so FireOnFieldChanged sends nothing for them.
                        fieldInfos = GetFieldChangeInfos(port, FieldChangeType.Removed);
                    }
                    else
                    {
                        fieldInfos = new List<ChangeInfo<IField>>();
                    }

                    // Stays -1 if the port is not in the node's array, and
                    // FireOnChannelDisconnected then does nothing.
                    int index = -1;
                    // The index is read before the port is removed, so it is the port's old
                    // position. For example, the third input port gives index 2.
                    IDataflowPort[] ports = port.IsInputPort ? port.DataflowNode.InputPorts : port.DataflowNode.OutputPorts;

                    for (int i = 0; i < ports.Length; i++)
                    {
                        if (ports[i] == port)
                        {
                            index = i;
                            break;
                        }
                    }

                    RemoveDynamicPort(association, canvasPort);

                    // Runs after the removal, but uses the position the port had before it.
                    FireOnChannelDisconnected(port, isInput, index);

                    FieldChangedEventArgs e = new FieldChangedEventArgs()
                    {
                        PortId = port.ID,
                        PortName = port.Name,
                        ChangeType = FieldChangeType.Removed,
                        Fields = fieldInfos 
                    };

                    FireOnFieldChanged(port.DataflowNode, e);
                }
            }
        }

        /// <summary>
        /// Builds one ChangeInfo for each field of the port. Removed sets Original to the field and
        /// Updated to null, Added does the opposite, and any other type fills both. A port with no
        /// fields gives an empty list.
        /// </summary>
        private IList<ChangeInfo<IField>> GetFieldChangeInfos(IDataflowPort port, FieldChangeType fieldChangeType)
        {
            return port.GetAllFields()
                               .Cast<IField>()
                               .Select(f => new ChangeInfo<IField> 
                               { 
                                   Original = fieldChangeType == FieldChangeType.Added ? null : f,
                                   
                                   Updated = fieldChangeType == FieldChangeType.Removed ? null : f 
                               }).ToList<ChangeInfo<IField>>();
        }

        private void FireOnFieldChanged(IDataflowNode node,  FieldChangedEventArgs e)
        {
            // Nodes are notified only when at least one field changed. Fields must not be null.
            if (e.Fields.Count > 0)
            {
                node.OnFieldChanged(e);
            }
        }

        private static void FireOnChannelDisconnected(IDataflowPort dataflowPort, bool isInput, int portIndex)
        {
            log.Debug("FireStageEvent");
            Stage stage = dataflowPort.DataflowNode as Stage;

            //If the portId is -1, it's because the port is dynamic and the id is given by the master
            //dataflow which has no knowledge of the profile's newly created dynamic port's id.
            if (stage != null && portIndex != -1)
            {
                // Only stages whose model is an IStageModel are told about the disconnect.
                IStageModel model = stage.Model as IStageModel;

                if (model != null)
                {
                    log.Debug("Firing OnChannelDisconnected event");
                    model.OnChannelDisconnected(isInput, portIndex);
                }
            }
        }

        /// <summary>
        /// Handles a deleted CanvasLink. Trackers for it are collected first, then each associated
        /// end port is checked, then the tracked ports are removed. After that the link is unmarked
        /// and type matching is checked again. Any other kind of deleted object is ignored.
        /// </summary>
        private void ResolveLinkDeletion(ObjectDeletedEvent deletedEvent, DataflowController controller)
        {
            log.Debug("ResolveLinkDeletion");
            if (deletedEvent.CanvasObject is CanvasLink && !resolvingLinks.Contains(deletedEvent.CanvasObject))
            {                
                resolvingLinks.Add(deletedEvent.CanvasObject); //Stop recursion

                // Trackers are collected here and removed after the loop, because portTrackers
                // cannot change while it is enumerated.
                ArrayList listToRemove = new ArrayList();                
                ICanvasLink canvasLink = deletedEvent.CanvasObject as ICanvasLink;

                foreach (DynamicPortTracker portTracker in this.portTrackers)
                {
                    if (canvasLink == portTracker.Link)
                    {
                        listToRemove.Add(portTracker);
                    }
                }


                //Rules that decide delete node port or not.
                //1. if a dynamic FromCanvasPort is now empty, delete
                //2. if ANY toCanvas port is now empty, delete

                //Check 1
                if (canvasLink != null && canvasLink.FromCanvasPort != null && controller.ModelViewAssociation.IsAssociatedCanvasObject(canvasLink.FromCanvasPort))
                {
                   // CheckRemoveCanvasPort does nothing for report ports, and RemoveDynamicPort
                   // then removes only dynamic ports.
                   CheckRemoveCanvasPort(controller.ModelViewAssociation, canvasLink.FromCanvasPort);                    
                }

                //Check 2
                if (canvasLink != null && canvasLink.ToCanvasPort != null && controller.ModelViewAssociation.IsAssociatedCanvasObject(canvasLink.ToCanvasPort))
                {
                    CheckRemoveCanvasPort(controller.ModelViewAssociation, canvasLink.ToCanvasPort);
                }

                //Remove all associated ports that were found.
                foreach (DynamicPortTracker portTracker in listToRemove)
                {
                    RemoveDynamicPort(controller.ModelViewAssociation, portTracker.Port);
                    portTrackers.Remove(portTracker);
                }

                //Reset this node with recursion finished we are done with it                
                resolvingLinks.Remove(deletedEvent.CanvasObject);

                // Runs only when a link deletion was actually handled.
                controller.ValidateTypeMatched();
            }
        }

        /// <summary>
        /// Every tracker is dropped after a relink. If the tracker matches the relinked link, the
        /// port is connected again and is kept. If it does not match, the port is removed unless it
        /// is its node's only report output. The channel model is then moved to the link's current
        /// ends.
        /// </summary>
        private void ResolvePortTracking(LinkRelinkedEvent linkRelinkedEvent, DataflowController controller)
        {
            log.Debug("ResolvePortTracking");
            // find matching links
            ArrayList listToRemove = new ArrayList();
            foreach (DynamicPortTracker portTracker in portTrackers)
            {
                ICanvasPort matchedCanvasPort = portTracker.Match(linkRelinkedEvent.CanvasLink);
                // Every tracker is added whether or not it matched, so portTrackers is empty
                // afterwards.
                listToRemove.Add(portTracker);

                // if unmatched tracker
                if (matchedCanvasPort == null)
                {
                    if (!IsTheOnlyReportPort(portTracker.Port))
                    {
                        RemoveDynamicPort(controller.ModelViewAssociation, portTracker.Port);
                    }
                }
            }

            foreach (DynamicPortTracker portTracker in listToRemove)
            {
                log.DebugFormat("Removing tracker with port id {0}", portTracker.Port.ID);
                portTrackers.Remove(portTracker);
            }

            SetChannel(linkRelinkedEvent.CanvasLink, controller);
        }

        /// <summary>
        /// True only for a CanvasPort that is a report output port on a node with exactly one
        /// report output. With two report outputs the result is false, so one of them may be
        /// removed.
        /// </summary>
        private bool IsTheOnlyReportPort(ICanvasPort port)
        {
            bool result = false;
            CanvasPort cp = port as CanvasPort;

            if (cp != null && cp.Report && cp.IsOutputPort)
            {
                int reportCount = port.CanvasNode.OutputCanvasPorts.Cast<CanvasPort>().Count(outputPort => outputPort.Report);
                if (reportCount == 1)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the channel model to the link's current canvas ends. The old target node is
        /// notified that fields were removed while ToPort is null and the new FromPort is already
        /// set. The new target is then notified that fields were added.
        /// </summary>
        private void SetChannel(ICanvasLink canvasLink, DataflowController controller)
        {
            log.Debug("SetChannel");

            ICanvasPort fromCanvasPort = canvasLink.FromCanvasPort;
            ICanvasPort toCanvasPort = canvasLink.ToCanvasPort;
            IDataflowPort fromPort = controller.ModelViewAssociation.GetAssociatedModelObject(fromCanvasPort) as IDataflowPort;
            IDataflowPort toPort = controller.ModelViewAssociation.GetAssociatedModelObject(toCanvasPort) as IDataflowPort;
            IDataflowChannel channel = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink) as IDataflowChannel;
            DataflowStructure structure = controller.Dataflow.Structure;

            // Blanks out the report painters for old channels that are reports.
            if (structure.StageReportPainterNeedChanged(channel))
            {
                structure.FireStagePainterChangeEvent(channel, false);
            }

            // Events fire only when an end actually changed. The cache clear and channel sort
            // below run in every case.
            if (channel.FromPort != fromPort || channel.ToPort != toPort)
            {
                // The old target node and its removed fields are captured before ToPort is
                // replaced, because afterwards they would no longer be reachable.
                IDataflowNode toDataflowNode = channel.ToPort.DataflowNode;

                FieldChangedEventArgs e = new FieldChangedEventArgs()
                {
                    ChangeType = FieldChangeType.Removed,
                    PortName = channel.ToPort.Name, 
                    PortId = channel.ToPort.ID,
                    Fields = GetFieldChangeInfos(channel.ToPort, FieldChangeType.Removed)
                };

                // The new source is set before the painter event and the removal notice, so both
                // already see it.
                channel.FromPort = fromPort;

                structure.FireStagePainterChangeEvent(channel, true);

                channel.ToPort = null;

                //Fire this after the source port has been set but before the port is set.
                FireOnFieldChanged(toDataflowNode, e);

                channel.ToPort = toPort;

                //Fire this afte the port has been set.
                FireOnFieldChanged(toPort.DataflowNode, new FieldChangedEventArgs()
                {
                    ChangeType = FieldChangeType.Added,
                    PortName = toPort.Name,
                    PortId = toPort.ID,
                    Fields = GetFieldChangeInfos(toPort, FieldChangeType.Added)
                });
            }

            // Cleared after any field notifications, so later lookups rebuild the cache from the
            // updated channels.
            controller.ClearFieldCache();

            controller.Dataflow.Structure.SortChannels();
        }

        /// <summary>
        /// Removes a port only if its node is a Stage that is not an embedded flow, the port is
        /// dynamic, and it is not the node's only report port. The association is removed first,
        /// then the port is dropped from both the stage and the canvas node.
        /// </summary>
        private void RemoveDynamicPort(IModelViewAssociation association, ICanvasPort canvasPort)
        {
            log.Debug("RemoveDynamicPort");

            Port port = GetPortForCanvasPort(association, canvasPort);

            if (port != null)
            {
                Stage stage = port.DataflowNode as Stage;
                // Non-report ports skip the count. For report ports, the canvas node's report
                // outputs are counted.
                bool isTheOnlyReportPort = port.IsReport && IsTheOnlyReportPort(canvasPort);

                if (stage != null && port.IsDynamic && !isTheOnlyReportPort && !stage.IsEmbeddedFlow)
                {
                    ICanvasNode canvasNode = association.GetAssociatedCanvasObject(stage) as ICanvasNode;
                    association.RemoveAssociation(canvasPort, port);
                    if (port.IsInputPort)
                    {
                        stage.RemoveInputPort(port);
                        canvasNode.RemoveInputPort(canvasPort);
                    }
                    else
                    {
                        stage.RemoveOutputPort(port);
                        canvasNode.RemoveOutputPort(canvasPort);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a canvas port with no association or whose model is not a Port.
        /// </summary>
        private Port GetPortForCanvasPort(IModelViewAssociation association, ICanvasPort canvasPort)
        {
            if (association.IsAssociatedCanvasObject(canvasPort))
            {
                return association.GetAssociatedModelObject(canvasPort) as Port;
            }

            return null;
        }

        /// <summary>
        /// Creates a tracker only for an associated canvas port whose Port is dynamic. A static
        /// port is ignored. An associated object that is not a Port throws, and the exception
        /// reaches the caller of Operate.
        /// </summary>
        private void TrackDynamicPort(LinkRemovedEvent linkRemovedEvent, DataflowController controller)
        {
            log.Debug("TrackDynamicPort");
            if (controller.ModelViewAssociation.IsAssociatedCanvasObject(linkRemovedEvent.CanvasPort))
            {
                Port port = GetPortForCanvasPort(controller.ModelViewAssociation, linkRemovedEvent.CanvasPort);

                if (port != null && port.IsDynamic)
                {
                    DynamicPortTracker portTracker = new DynamicPortTracker(linkRemovedEvent.CanvasPort, linkRemovedEvent.CanvasLink);

                    portTrackers.Add(portTracker);
                }
                else if (port == null)
                {
                    throw new InvalidOperationException(string.Format("Couldn't get port for canvas port {0}", linkRemovedEvent.CanvasPort.ID));
                }
            }
        }

        #endregion Methods
    }
}

/*
 * Responds to a link drawn on the dataflow canvas by either turning it into a model channel or
 * refusing it. Operate first asks the canvas whether the new link would close a cycle; if it
 * would, Operate shows an error message and deletes the link again. Otherwise it looks up the
 * model ports behind the link's two canvas ports and adds a channel. The channel goes into the
 * child dataflow of an enclosing sub-graph stage when there is one, and into the controller's own
 * dataflow otherwise. It then records the link-to-channel association, notifies the stages at both
 * ends and the input port's node of the new connection and fields, and clears the controller's
 * field cache.
 */
#region

using System;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using log4net;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    public class LinkCreatedOperator : IDataflowOperator
    {
        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (LinkCreatedOperator));

        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            // Matches on the event type alone; the controller is not consulted.
            return applicationEvent is LinkCreatedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            // Starts as true and is cleared only after a LinkCreatedEvent has been handled without
            // an exception, so a caught exception leaves true, the value the caller reads as
            // failure.
            var errors = true;
            try
            {
                var linkCreateEvent = applicationEvent as LinkCreatedEvent;
                if (linkCreateEvent != null)
                {

                    // The cycle check runs before any model change, so a refused link leaves no
                    // channel or association behind and deleting the canvas link is the only undo
                    // needed.
                    if (controller.Canvas.HasCycle(linkCreateEvent.CanvasLink))
                    {
                        MessageBox.Show(
                            Properties.Resources.CannotAddChannelMsg,
                            Properties.Resources.CannotAddChannelCaption,
                            MessageButtons.OK,
                            MessageIcon.Error);

                        controller.Canvas.Delete(linkCreateEvent.CanvasLink);
                    }
                    else
                    {
                        // The sub-graph lookup below needs the concrete CanvasLink for its Parent;
                        // a link of another type is neither converted nor deleted, yet still
                        // counts as success.
                        var link = linkCreateEvent.CanvasLink as CanvasLink;
                        if (link != null)
                        {
                            var canvasFromPort = linkCreateEvent.CanvasLink.FromCanvasPort;
                            var canvasToPort = linkCreateEvent.CanvasLink.ToCanvasPort;

                            var dataflowOutputPort =
                                controller.ModelViewAssociation.GetAssociatedModelObject(canvasFromPort) as IDataflowPort;
                            var dataflowInputPort =
                                controller.ModelViewAssociation.GetAssociatedModelObject(canvasToPort) as
                                IDataflowPort;

                            // The sub-graph channel is tried first. The channel is added to the
                            // controller's top-level dataflow only when that returns null, either
                            // because the link has no sub-graph parent or because that parent maps
                            // to no Stage.
                            var channel = CreateSubGraphChannel(controller, link, dataflowOutputPort, dataflowInputPort) ??
                                          controller.Dataflow.AddChannel(dataflowOutputPort, dataflowInputPort);

                            // Associating the canvas link with the channel lets later lookups and
                            // deletions find the model channel from the canvas object.
                            controller.ModelViewAssociation.AddAssociation(linkCreateEvent.CanvasLink, channel);

                            // NOTE: Need to tell the downstream stage that it has changed.

                            FireOnChannelConnected(dataflowOutputPort, false);
                            // The output end is told with isInput false and the input end with
                            // true, so each stage finds the port's index among its own output or
                            // input ports.
                            FireOnChannelConnected(dataflowInputPort, true);
                            // Only the input port's fields are announced, as structural changes,
                            // to the downstream node.
                            FireOnFieldChanged(dataflowInputPort);
                            controller.ClearFieldCache();
                        }
                    }
                    errors = false;
                }
            }
            catch (Exception e)
            {
                // The exception is logged rather than rethrown; the true still held in errors
                // reports it to the caller.
                Log.Error(string.Format("Error during operation: {0}", e));
            }

            return errors;
        }

        private IDataflowChannel CreateSubGraphChannel(DataflowController controller,
                                                       CanvasLink canvasLink,
                                                       IDataflowPort fromDataflowPort, IDataflowPort toDataflowPort)
        {
            // Returns null unless the link's parent is a CanvasSubGraph whose model object is a
            // Stage; in that case the channel goes into that stage's child dataflow, with true
            // passed as the third AddChannel argument.
            IDataflowChannel subGraphChannel = null;
            if (canvasLink.Parent != null)
            {
                var canvasSubGraph = canvasLink.Parent as CanvasSubGraph;
                if (canvasSubGraph != null)
                {
                    var stage = controller.ModelViewAssociation.GetAssociatedModelObject(canvasSubGraph) as Stage;
                    if (stage != null)
                    {
                        subGraphChannel = stage.ChildDataflow.AddChannel(fromDataflowPort, toDataflowPort,
                                                                         true);
                    }
                }
            }
            return subGraphChannel;
        }

        /// <summary>
        /// Fire off the event to that the stage model knows a link connection is changed
        /// </summary>
        /// <param name="dataflowPort"></param>
        /// <param name="isInput"></param>
        private static void FireOnChannelConnected(IDataflowPort dataflowPort, bool isInput)
        {
            // Ports whose node is not a Stage, or whose stage model is not an IStageModel, are
            // skipped silently.
            var stage = dataflowPort.DataflowNode as Stage;
            if (stage != null)
            {
                var stageModel = stage.Model as IStageModel;
                if (stageModel != null)
                {
                    // Position of the port within the stage's input or output array; for example,
                    // a port that is the second entry of InputPorts gives OnChannelConnected(true,
                    // 1). It stays -1 when no entry matches by reference, and then no notification
                    // is sent.
                    var iindex = -1;
                    var ports = isInput ? stage.InputPorts : stage.OutputPorts;
                    for (var i = 0; i < ports.Length; i++)
                    {
                        if (ports[i] == dataflowPort)
                        {
                            iindex = i;
                            break;
                        }
                    }

                    if (iindex != -1)
                    {
                        stageModel.OnChannelConnected(isInput, iindex);
                    }
                }
            }
        }

        private void FireOnFieldChanged(IDataflowPort port)
        {
            // A null port, which occurs when the canvas port had no associated IDataflowPort, is
            // ignored.
            if (port == null) return;

            // get all fields as inserted for this port
            var fields = port.GetAllFields().Cast<IField>().Select(f => new ChangeInfo<IField>() {Updated = f}).ToList();

            // Each field is wrapped in a ChangeInfo with only Updated set; when the port has no
            // fields, no event is raised at all.
            if (fields.Count > 0)
            {
                // The node receives the port's ID and Name and the change type Structure alongside
                // the wrapped fields.
                port.DataflowNode.OnFieldChanged(new FieldChangedEventArgs()
                {
                    PortId = port.ID,
                    PortName = port.Name,
                    ChangeType = FieldChangeType.Structure,
                    Fields = fields
                });
            }
        }
        #endregion
    }
}

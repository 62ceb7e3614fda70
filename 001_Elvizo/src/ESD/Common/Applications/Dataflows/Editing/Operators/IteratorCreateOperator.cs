/*
 * Turns an existing stage on the canvas into an iterator stage that takes its place. CanOperate
 * admits an IteratorCreateEvent only when its stage belongs to the controller's dataflow and maps
 * to a registered CanvasNode. Operate gives the stage and its connected channels new IDs and
 * builds an iterator stage over a fresh child dataflow. It wraps the iterator in a canvas subgraph
 * at the old node's position, painted with the old stage's painter, and hands both to the
 * StageConnector to swap them. Afterwards it clears the field cache and fires an
 * IteratorConvertedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers;
using Elvizo.ESD.Managers.Painters;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This Operator is for functionality of Iterator creation from a exist stage
    /// </summary>
    public class IteratorCreateOperator : IDataflowOperator
    {
        #region -- Constants --

        /// <summary>
        /// The internal name for the stage spec of the iterator.
        /// </summary>
        private const string iteratorSpecName = "child_record_iterator";

        #endregion

        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (IteratorCreateOperator));

        #endregion

        #region -- Data Members --

        /// <summary>
        /// Taken from the StageConnector in the constructor; CreateIteratorStage builds nothing
        /// while it is null.
        /// </summary>
        private readonly StageBuilder stageBuilder;
        /// <summary>
        /// Also taken from the StageConnector; its CanvasObjectBuilder makes the subgraph canvas
        /// node.
        /// </summary>
        private readonly StageCopier stageCopier;
        private readonly StageConnector stageConnector;
        private readonly ChannelFactory channelFactory;
        /// <summary>
        /// Taken from the ChannelFactory and shared by the child dataflow's structure and report,
        /// and used to fire IteratorConvertedEvent.
        /// </summary>
        private readonly IEventMediator eventMediator;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="IteratorCreateOperator"/>.
        /// </summary>
        /// <param name="stageConnector">stage connector</param>
        /// <param name="channelFactory">The channel factory.</param>
        public IteratorCreateOperator(StageConnector stageConnector,
            ChannelFactory channelFactory)
        {
            // stageConnector is checked before its StageBuilder and StageCopier are read;
            // channelFactory is checked only after those reads, and a null factory still throws
            // ArgumentNullException.
            if (stageConnector == null)
            {
                throw new ArgumentNullException("stageConnector");
            }
            this.stageConnector = stageConnector;
            stageBuilder = stageConnector.StageBuilder;
            stageCopier = stageConnector.StageCopier;
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            this.channelFactory = channelFactory;
            eventMediator = channelFactory.EventMediator;
        }

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller,
                               IApplicationEvent applicationEvent)
        {
            bool valid = false;

            IteratorCreateEvent evt = applicationEvent as IteratorCreateEvent;
            if (evt != null)
            {
                Stage stage = evt.Stage;

                // A null stage, or one outside this dataflow, is rejected before any canvas
                // lookup.
                if (stage != null && controller.Dataflow.Contains(stage))
                {
                    object graphNode =
                        controller.ModelViewAssociation.GetAssociatedCanvasObject(
                            stage);

                    // The associated object must be a CanvasNode, and the association must also
                    // recognise that node as one of its canvas objects.
                    valid = graphNode is CanvasNode &&
                            controller.ModelViewAssociation.IsAssociatedCanvasObject(
                                (CanvasNode)graphNode);
                }

                log.Debug(string.Format("CanOperate result = {0}", valid));
            }

            return valid;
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
            log.Debug("Create iterator");

            IteratorCreateEvent evt = applicationEvent as IteratorCreateEvent;

            // Relies on CanOperate having passed, since evt.Stage is read without a null check.
            return Convert(controller, evt.Stage);
        }

        private bool Convert(DataflowController controller, Stage stage)
        {
            // Never set to true, so Convert returns false whether or not a canvas node was found.
            bool error = false;
            // IDs are regenerated before the canvas lookup, and even when no canvas node is found.
            RegenerateID(stage);

            CanvasNode canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;

            if (canvasNode != null)
            {
                Stage iterator = CreateIteratorStage(controller, stage);

                // The subgraph sits at the replaced node's location, uses the replaced stage's
                // painter, and is labelled with the iterator's generated name.
                CanvasSubGraph subgraph = CreateSubGraph(iterator, iterator.StageMetadata.StageInfo.Name,
                                                     canvasNode.Location.X, canvasNode.Location.Y, stage.StagePainter,
                                                     controller.Canvas);
                
                // Hands the old stage, the iterator and its subgraph to the StageConnector;
                // ClearFieldCache runs only after this swap, then the converted event is fired.
                stageConnector.ReplaceStage(stage, iterator , controller, subgraph);
                controller.ClearFieldCache();

                eventMediator.FireEvent(new IteratorConvertedEvent());
            }

            return error;
        }

        private void RegenerateID(AbstractDataflowNode stage)
        {
            // The stage gets a new ID first, then each channel on its input ports and then on its
            // output ports.
            stage.RegenerateID();
            RegenerateChannelID(stage.InputPorts);
            RegenerateChannelID(stage.OutputPorts);
        }


        private void RegenerateChannelID(IEnumerable<IDataflowPort> ports)
        {
            // Ports without a channel, and channels that don't implement IDataflowIDObject, are
            // skipped.
            foreach (IDataflowPort port in ports)
            {
                IDataflowChannel channel = port.Channel;

                if (channel != null)
                {
                    IDataflowIDObject idObject = channel as IDataflowIDObject;
                    if (idObject != null)
                    {
                        idObject.RegenerateID();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the controller is null, the node isn't a Stage, or no StageBuilder is
        /// available; otherwise the built stage gets a label generated by the controller.
        /// </summary>
        private Stage CreateIteratorStage(DataflowController controller,  IDataflowNode dataflowNode)
        {
            Stage stage = null;

            Stage node = dataflowNode as Stage;

            if (controller != null && node != null && stageBuilder != null)
            {
                // The spec name child_record_iterator selects the iterator stage type, and a new
                // empty child dataflow is passed to the builder with it.
                StageSpec stageSpec = new StageSpec(iteratorSpecName);
                Dataflow dataflow = CreateChildDataflow();
                stage = stageBuilder.ConstructStage(stageSpec, dataflow);

                if (stage != null)
                {
                    stage.Name = controller.GenerateStageLabel(stage);   
                }
            }

            return stage;
        }


        private Dataflow CreateChildDataflow()
        {
            DataflowStructure dataflowStructure = new DataflowStructure();
            dataflowStructure.EventMediator = eventMediator;

            // Each call gives the dataflow a distinct ID: the prefix ProcessList- followed by a
            // new GUID in its default 36-character form.
            DataflowMetadata dataflowMetadata = new DataflowMetadata
                                                    {
                                                        ID = "ProcessList-" + Guid.NewGuid()
                                                    };

            DataflowReport dataflowReport = new DataflowReport {EventMediator = eventMediator};

            Dataflow dataflow = new Dataflow(dataflowStructure, dataflowMetadata,
                                             dataflowReport, channelFactory);
            return dataflow;
        }

        private CanvasSubGraph CreateSubGraph(AbstractDataflowNode dataflowNode, string name,
                                              float xPos, float yPos, IPainter painter, ICanvasFactory canvas)
        {
            // The subgraph node is built from a spec named after the iterator's StageInfo name,
            // then positioned, painted and labelled with the node's Name.
            CanvasSubGraph subgraph = stageCopier.CanvasObjectBuilder.BuildSubGraphNode(new StageSpec(name),
                                                                                  dataflowNode, canvas);

            subgraph.Location = new PointF(xPos, yPos);
            subgraph.Painter = painter;
            subgraph.Text = dataflowNode.Name;
            return subgraph;
        }
        #endregion
    }
}

/*
 * Places new stages in a dataflow, wires them to nearby nodes, and swaps one stage for another.
 * Every change touches two layers that must stay in step: the model (Dataflow, channels, ports)
 * and the canvas (nodes, links, ports). ModelViewAssociation maps between the two. Auto-connect
 * runs ConnectToClosestNode twice, which calls AddChannel. AddChannel then finds free ports, or
 * creates dynamic ones through AddPort, before building both the channel and its link. Replacement
 * first moves the old stage's channels and links onto the new stage by port index, and only then
 * removes or nests the old node; Radius stays 0 until LoadSettings runs.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using log4net;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	/// <summary>
	/// Employed by the NodeCreationTool and StageTemplateCreationTool to create and place dataflow nodes (e.g. stages) on
	/// the canvas. Created by the Bootstrap.
	/// </summary>
	public class StageConnector
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (StageConnector));
		private const string AutoConnectBoundary = "AutoConnectBoundary";
		/// <summary>
		/// Search distance in canvas units for auto-connect, set only by LoadSettings from
		/// BoundaryRadius. At its default of 0 the strict Y test in IsCloserToNode can never pass,
		/// so ConnectToClosestNodes connects nothing.
		/// </summary>
		private int Radius;

		public StageBuilder StageBuilder { get; set; }
		public IEventMediator EventMediator { get; set; }
		public StageCopier StageCopier { get; set; }
		/// <summary>
		/// Holds the boundary setting's text, not only "None". LoadSettings overwrites it with the
		/// loaded value, and SaveSettings writes back whatever it holds.
		/// </summary>
		private string AutoConnectBoundaryNone = "None";

		/// <summary>
		/// Sole constructor. 
		/// </summary>
		public StageConnector()
		{
			// StageCopier is not set here; callers must assign it before either ReplaceStage
			// overload runs, since both dereference it.
			EventMediator = null;
			StageBuilder = null;

			Log.Debug("Constructed");
		}

		/// <summary>
		/// Constructs a stage based on the given StageSpec.
		/// </summary>
		/// <param name="spec">Determines the type of stage to construct.</param>
		/// <returns>The stage newly created stage, or null if it couldn't be created.</returns>
		public Stage CreateStage(StageSpec spec)
		{
			// Stays null when no StageBuilder has been assigned, so a null return means either no
			// builder or a failed build.
			Stage stage = null;

			if (StageBuilder != null)
				stage = StageBuilder.ConstructStage(spec);

			return stage;
		}

		/// <summary>
		/// Swaps existingStage for newStage in place, with newNode as the new canvas node. Channels
		/// and links are moved first, while existingStage is still in the dataflow and its links
		/// can still be looked up.
		/// </summary>
		public void ReplaceStage(
			Stage existingStage, Stage newStage, DataflowController controller, CanvasNode newNode)
		{
			if (existingStage != null && newStage != null)
			{
				// Inputs and outputs are moved separately. Each returned list keeps one entry per
				// reassigned port index, nulls included, so the link pass can map list position i
				// to newNode's port i.
				IList inputChannels = ChangeInputChannel(existingStage, newStage);
				ChangeInputLink(controller, newNode, inputChannels);

				IList outputChannels = ChangeOutputChannel(existingStage, newStage);
				ChangeOutputLink(controller, newNode, outputChannels);

				CanvasNode existingNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(existingStage) as CanvasNode;

				if (existingNode != null)
				{
					CanvasSubGraph parentSubGraph = null;
					var goGroup = existingNode.Parent;
					if (goGroup != null && goGroup is CanvasSubGraph)
					{
						parentSubGraph = goGroup as CanvasSubGraph;
					}

					// The new node takes the old node's position before the old one is deleted.
					newNode.Location = new PointF(existingNode.Location.X, existingNode.Location.Y);

					// At top level the new stage is added and the old one is unregistered and
					// deleted. Inside a sub-graph, StageCopier does the whole swap within the
					// parent.
					if(parentSubGraph == null)
					{
						StageCopier.AddStage(controller, newStage, newNode);
						RemoveNode(controller, existingNode, existingStage);
						controller.Canvas.Delete(existingNode);
					}
					else
					{
						StageCopier.ReplaceStageInSubGraph(controller, parentSubGraph, newNode, newStage, existingNode, existingStage);
					}
				}
			}
		}

		public void RemoveNode(DataflowController controller, ICanvasNode node, Stage stage)
		{
			// Drops the canvas-to-model mapping before the stage leaves the dataflow. The canvas
			// node itself is not deleted here; ReplaceStage does that separately.
			controller.ModelViewAssociation.RemoveAssociation(node, stage);
			controller.Dataflow.RemoveNode(stage);
		}

		public void AddLinkToCanvas(DataflowController controller, ICanvasLink link, IDataflowChannel channel)
		{
			// The link goes on the canvas before being mapped to its channel, so model-to-view
			// lookups for the channel find it afterwards.
			controller.Canvas.Add(link);
			controller.ModelViewAssociation.AddAssociation(link, channel);
		}

		/// <summary>
		/// Connects dataflowLeftNode's output to dataflowRightNode's input. It returns true only
		/// when both the model channel and a canvas link were created and associated.
		/// </summary>
		public bool AddChannel(DataflowController controller, IDataflowNode dataflowLeftNode, IDataflowNode dataflowRightNode)
		{
			bool addChannelSuccessful = false;
 
			if (controller != null && dataflowLeftNode != null && dataflowRightNode != null)
			{
				IDataflowPort dataflowFromPort = null;
				IDataflowPort dataflowToPort = null;
				// May create dynamic ports on either node when no free port exists; both refs stay
				// null when no pairing is possible.
				GetOpenInputOutputPorts(controller, dataflowLeftNode, dataflowRightNode, ref dataflowFromPort, ref dataflowToPort);
				if (dataflowFromPort != null && dataflowToPort != null)
				{
					IDataflowChannel dataflowChannel = controller.Dataflow.AddChannel(dataflowFromPort, dataflowToPort);

					ICanvasPort fromPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowFromPort) as ICanvasPort;
					ICanvasPort toPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowToPort) as ICanvasPort;
					if (fromPort != null && toPort != null)
					{
						var link = controller.Canvas.CreateLink(fromPort, toPort) as CanvasLink;
						if (link != null && dataflowChannel != null)
						{
							AddLinkToCanvas(controller, link, dataflowChannel);
							addChannelSuccessful = true;
						}
					}

					// Stage models are notified once the model channel exists, even if no canvas
					// link could be made. The from side is reported as an output and the to side
					// as an input.
					FireStageEvent(dataflowFromPort, false);
					FireStageEvent(dataflowToPort, true);
				}
			}

			return addChannelSuccessful;
		}

		/// <summary>
		/// Adds a canvas port to the node (left is input, right is output) and returns the matching
		/// model port.
		/// </summary>
		private IDataflowPort AddPort(DataflowController controller, IDataflowNode dataflowNode, bool leftPort)
		{
			IDataflowPort dataflowPort = null;
			if (controller != null && dataflowNode != null)
			{
				var node = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowNode) as CanvasNode;
				if (node != null)
				{
					var portToAdd = node.MakePort(leftPort) as CanvasPort;
					if (leftPort)
					{
						node.AddLeftPort(portToAdd);
					}
					else
					{
						node.AddRightPort(portToAdd);
					}
					// The model port is fetched only after PortCreatedEvent is fired. Without an
					// EventMediator the canvas port is still added, but null is returned, so no
					// channel is made.
					if (EventMediator != null && portToAdd != null)
					{
						EventMediator.FireEvent(new PortCreatedEvent(portToAdd.DiagramDocument.ID, portToAdd));
						dataflowPort = controller.ModelViewAssociation.GetAssociatedModelObject(portToAdd) as IDataflowPort;
					}
				}
			}

			return dataflowPort;
		}

		/// <summary>
		/// Finds the port's index in the stage's input or output array and passes it to the stage
		/// model. Nothing is sent if the node is not a Stage, has no IStageModel, or the port is
		/// not in the array.
		/// </summary>
		private static void FireStageEvent(IDataflowPort dataflowPort, bool isInput)
		{
			var stage = dataflowPort.DataflowNode as Stage;
			if (stage != null)
			{
				var stageModel = stage.Model as IStageModel;
				if (stageModel != null)
				{
					int id = -1;
					var ports = isInput ? stage.InputPorts : stage.OutputPorts;
					for (int i = 0; i < ports.Length; ++i)
					{
						if (ports[i] == dataflowPort)
						{
							id = i;
							break;
						}
					}

					if (id != -1)
					{
						stageModel.OnChannelConnected(isInput, id);
					}
				}
			}
		}

		/// <summary>
		/// Takes two Stages (existingStage and newStage) and replaces the input Dataflow Channels of the existingStage with
		/// the input Dataflow Channels of the newStage. The order of the channel assignment is the same as the order of the 
		/// input channels in the InputPorts array of both stages.
		/// </summary>
		/// <param name="existingStage">Assumes existingStage is currently in the Dataflow</param>
		/// <param name="newStage">Assumes newStage is not currently in the Dataflow</param>
		/// <returns>Returns the input Dataflow Channels from the existingStage</returns>
		public static IList ChangeInputChannel(Stage existingStage, Stage newStage)
		{
			// Only the first min(existing, new) ports are handled. For example, with 3 existing
			// inputs and 2 new ones, indices 0 and 1 move, and the channel on index 2 stays
			// attached to the old port.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

			IDataflowPort[] existingInputPorts = existingStage.InputPorts;
			IDataflowPort[] newInputPorts = newStage.InputPorts;

			int numberOfExistingInputPorts = existingInputPorts == null ? 0 : existingInputPorts.Length;
			int numberOfNewInputPorts = newInputPorts == null ? 0 : newInputPorts.Length;

			int numberOfInputChannelsToReAssign = Math.Min(numberOfExistingInputPorts, numberOfNewInputPorts);

			if (existingInputPorts != null)
			{
				for (int i = 0; i < numberOfInputChannelsToReAssign; i++)
				{
					// Nulls are added too, so list positions stay aligned with port indices.
					IDataflowChannel inputChannel = existingInputPorts[i].Channel;
					arrayList.Add(inputChannel);
					if (inputChannel != null && newInputPorts != null && newInputPorts.Length != 0)
					{
						inputChannel.ToPort = newInputPorts[i];
					}
					// Detaching from the old port leaves the channel owned only by the new port,
					// so removing the old stage does not take the channel with it.
					existingInputPorts[i].Channel = null;
				}
			}
			return arrayList;
		}
		
		/// <summary>
		/// Takes two Stages (existingStage and newStage) and replaces the output Dataflow Channels of the existingStage with
		/// the output Dataflow Channels of the newStage. The order of the channel assignment is the same as the order of the 
		/// output channels in the OutputPorts array of both stages.
		/// </summary>
		/// <param name="existingStage">Assumes existingStage is currently in the Dataflow</param>
		/// <param name="newStage">Assumes newStage is not currently in the Dataflow</param>
		/// <returns>Returns the output Dataflow Channels from the existingStage</returns>
		public static IList ChangeOutputChannel(Stage existingStage, Stage newStage)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

			IDataflowPort[] existingOutputPorts = existingStage.OutputPorts;
			IDataflowPort[] newOutputPorts = newStage.OutputPorts;
			
			int numberOfExistingOutputPorts = existingOutputPorts == null ? 0 : existingOutputPorts.Length;
			int numberOfNewOutputPorts = newOutputPorts == null ? 0 : newOutputPorts.Length;
			
			int numberOfOutputChannelsToReAssign = Math.Min(numberOfExistingOutputPorts, numberOfNewOutputPorts);
			if (existingOutputPorts != null)
			{
				for (int i = 0; i < numberOfOutputChannelsToReAssign; i++)
				{
					// Same as the input case but moves FromPort. Unconnected ports add null
					// entries to keep positions aligned.
					IDataflowChannel outputChannel = existingOutputPorts[i].Channel;
					arrayList.Add(outputChannel);
					if (outputChannel != null && newOutputPorts != null && newOutputPorts.Length != 0)
					{
						outputChannel.FromPort = newOutputPorts[i];
					}
					existingOutputPorts[i].Channel = null;
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Points each moved channel's canvas link at newNode's left port with the same index. The
		/// index advances on null or unmapped entries too, which keeps list position and port index
		/// in step.
		/// </summary>
		public static void ChangeInputLink(DataflowController controller, CanvasNode newNode, IList inputChannels)
		{
			var inputIndex = 0;
			foreach (IDataflowChannel dataflowChannel in inputChannels)
			{
				var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as ICanvasLink;
				if (canvasLink != null)
				{
					canvasLink.ToCanvasPort = newNode.GetLeftPort(inputIndex) as ICanvasPort;
				}
				++inputIndex;
			}
		}

		/// <summary>
		/// Output version of ChangeInputLink: moves each link's source to newNode's right port of
		/// the same index.
		/// </summary>
		public static void ChangeOutputLink(DataflowController controller, CanvasNode newNode, IList outputChannels)
		{
			var outputIndex = 0;
			foreach (IDataflowChannel dataflowChannel in outputChannels)
			{
				var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as ICanvasLink;
				if (canvasLink != null)
				{
					canvasLink.FromCanvasPort = newNode.GetRightPort(outputIndex) as ICanvasPort;
				}
				++outputIndex;
			}
		}

		/// <summary>
		/// Find newNode's closest neighbor(s) to connect input and output channels to.
		/// </summary>
		/// <param name="controller">The Dataflow Controller</param>
		/// <param name="newStage">The Dataflow Node to connect input channels to</param>
		/// <param name="newNode">The Dataflow Node's Visual representation</param>
		public void ConnectToClosestNodes(DataflowController controller, Stage newStage, CanvasNode newNode)
		{
			if (controller != null && newStage != null && newNode != null)
			{
				// The left pass wires neighbours as sources into newStage; the right pass wires
				// newStage into neighbours.
				ConnectToClosestNode (controller, newStage, newNode, true);
				ConnectToClosestNode (controller, newStage, newNode, false);
			}
		}

		/// <summary>
		/// Repeated nearest-neighbour selection. Each outer pass picks the closest not-yet-chosen
		/// node within the boundary, adds a channel, and records it, so every node in range is
		/// connected in order of distance. Once a pass finds nothing, the remaining passes find
		/// nothing either.
		/// </summary>
		private void ConnectToClosestNode(DataflowController controller, Stage newStage, CanvasNode newNode, bool isConnectToLeftNode)
		{
			IDataflowNode[] nodes = controller.Dataflow.Structure.Nodes;
			int numberOfNodes = nodes.Length;
			ArrayList closestNeighborsList = new ArrayList();
			for(int i = 0; i < numberOfNodes; i++)
			{
				IDataflowNode closestNeighbor = null;
				// -1 marks "no distance yet", so IsCloserToNode accepts the first node in range.
				double closestNeighborDistance = -1;
				foreach (IDataflowNode dataflowNode in nodes)
				{
					if(!closestNeighborsList.Contains(dataflowNode))
					{
						var node = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowNode) as CanvasNode;
						// Nodes with no CanvasNode are skipped. newStage's own node shares
						// newNode's location, so the strict X test excludes it.
						if (node != null && IsCloserToNode(newNode, node, isConnectToLeftNode, ref closestNeighborDistance))
						{
							closestNeighbor = dataflowNode;
						}
					}
				}

				if (closestNeighbor != null)
				{
					IDataflowNode fromNode, toNode;
					if (isConnectToLeftNode)
					{
						fromNode = closestNeighbor;
						toNode = newStage;
					}
					else
					{
						fromNode = newStage;
						toNode = closestNeighbor;
					}
					// The neighbour is marked as chosen even when AddChannel fails (for example,
					// no free port), so it is not retried.
					AddChannel(controller, fromNode, toNode);
					closestNeighborsList.Add (closestNeighbor);
				}
			}
		}

		/// <summary>
		/// A node qualifies when it lies within Radius vertically and on the requested side
		/// horizontally. It wins when its straight-line distance beats the best so far, and that
		/// distance is written back through the ref.
		/// </summary>
		private bool IsCloserToNode(CanvasNode newNode, CanvasNode node, bool isConnectToLeftNode, ref double closestDistrance)
		{
			bool isCloser = false;
			// Both bounds are strict. With Radius 100 and node Y at 130, newNode Y must lie
			// between 30 and 230, exclusive.
			bool isNodeWithinYBoundary = ((node.Location.Y - Radius) < newNode.Location.Y) && (newNode.Location.Y < (node.Location.Y + Radius));
			bool isNodeWithinXBoundary;
			if (isConnectToLeftNode)
			{
				// Left case, worked: Radius 100, node at (200,130), newNode at (250,100). Then 200
				// < 250 < 300 passes, Y passes, and the distance is sqrt(50² + 30²) ≈ 58.3.
				isNodeWithinXBoundary = ((node.Location.X < (newNode.Location.X)) && (newNode.Location.X < (node.Location.X + Radius)));
			}
			else
			{
				// Mirror of the left test: the node must be to the right of newNode by less than
				// Radius.
				isNodeWithinXBoundary = ((node.Location.X > (newNode.Location.X)) && (newNode.Location.X > (node.Location.X - Radius)));
			}
			if(isNodeWithinXBoundary && isNodeWithinYBoundary)
			{
				double distance = Math.Sqrt (
					Math.Pow ((node.Location.X - newNode.Location.X), 2) +
					Math.Pow ((node.Location.Y - newNode.Location.Y), 2));
				if(closestDistrance == -1 || distance < closestDistrance)
				{
					closestDistrance = distance;
					isCloser = true;
				}
			}
			return isCloser;
		}

		/// <summary>
		/// Attempts to find an available input and output port. Failing that, either port attempts to
		/// generate a dynamic port to fulfill its counterpart, if both dynamic ports are needed for each other, 
		/// they are created for both.
		/// </summary>
		/// <param name="controller">The DataflowController</param>
		/// <param name="dataflowLeftNode">Node that provides the output port (to the left)</param>
		/// <param name="dataflowRightNode">Node that provides the input port (to the right)</param>
		/// <param name="dataflowFromPort">The output port from the dataflowLeftNode</param>
		/// <param name="dataflowToPort">The input port to the dataflowRightNode</param>
		private void GetOpenInputOutputPorts(DataflowController controller, IDataflowNode dataflowLeftNode, IDataflowNode dataflowRightNode, 
			ref IDataflowPort dataflowFromPort, ref IDataflowPort dataflowToPort)
		{
			// A free output on the left node is tried first; a dynamic output is only marked as
			// possible here, not yet created.
			dataflowFromPort = GetOpenPort(dataflowLeftNode.OutputPorts);
			bool makeLeftPort = false;
			if (dataflowFromPort == null && IsDynamicPortAllowed(dataflowLeftNode, false))
			{
				makeLeftPort = true;
			}

			dataflowToPort = GetOpenPort(dataflowRightNode.InputPorts);				
			bool makeRightPort = false;
			if (dataflowToPort == null && IsDynamicPortAllowed(dataflowRightNode, true))
			{
				makeRightPort = true;
			}

			// A dynamic port is created only if the other side already has a free port or can also
			// get a dynamic one. This avoids adding an unused port when the channel could never be
			// completed.
			if (makeLeftPort && (dataflowToPort != null || makeRightPort))
			{
				dataflowFromPort = AddPort(controller, dataflowLeftNode, false);
			}
			// Because this tests makeLeftPort rather than the result of AddPort, the right port is
			// still created when the left AddPort returned null.
			if (makeRightPort && (dataflowFromPort != null || makeLeftPort))
			{
				dataflowToPort = AddPort(controller, dataflowRightNode, true);
			}
		}
		
		/// <returns>Returns true if a dynamic port can be added (either input or output)</returns>
		private static bool IsDynamicPortAllowed(IDataflowNode dataflowNode, bool allowDynamicInputPort)
		{
			bool isDynamicPortAllowed = false;
			// Only Stage nodes with a complete metadata, StageInfo and Descriptor chain can allow
			// dynamic ports; anything else gets false.
			var stage = dataflowNode as Stage;
			if (stage != null)
			{
				var metadata = stage.StageMetadata;
				if (metadata != null)
				{
					var info = metadata.StageInfo;
					if (info != null)
					{
						var desc = info.Descriptor;
						if (desc != null)
						{
							isDynamicPortAllowed = allowDynamicInputPort ? desc.allowDynamicInputPorts : desc.allowDynamicOutputPorts;
						}
					}
				}
			}

			return isDynamicPortAllowed;
		}

	    /// <summary>
		/// Load Auto Connect Boundary setting
		/// </summary>
		public void LoadSettings()
	    {
	        // The current value is the default, so "None" applies on first load. An unrecognised
	        // string falls to default and leaves Radius unchanged.
	        AutoConnectBoundaryNone = Settings.LoadSetting(AutoConnectBoundary, AutoConnectBoundaryNone);
            switch (AutoConnectBoundaryNone)
		    {
                case "Large":
		            Radius = (int)BoundaryRadius.Large;
		            break;
                case "Medium":
		            Radius = (int)BoundaryRadius.Medium;
		            break;
                case "Small":
		            Radius = (int)BoundaryRadius.Small;
		            break;
                case "None":
		            Radius = (int) BoundaryRadius.None;
		            break;
		        default:
		            break;
		    }
	    }

        /// <summary>
        /// Save Auto Connect Boundary setting
        /// </summary>
        public void SaveSettings()
        {
            Settings.SaveSetting(AutoConnectBoundary, AutoConnectBoundaryNone);
        }

        /// <summary>
        /// Radius values in canvas units for each boundary setting; None (0) turns auto-connect
        /// off.
        /// </summary>
        private enum BoundaryRadius
        {
            Large = 300,
            Medium = 200,
            Small = 100,
            None = 0
		}

        /// <summary>
        /// Replaces existingStage with newStage, which represents the sub-graph, and nests the old
        /// stage inside it. Outer channels move to the sub-graph's ports, and internal channels
        /// join the sub-graph's last outer ports to the nested stage.
        /// </summary>
        public void ReplaceStage(Stage existingStage, Stage newStage, DataflowController controller, CanvasSubGraph subGraph)
        {
            if (existingStage != null && newStage != null)
            {
                IList inputChannels = ChangeInputChannel(existingStage, newStage);
                ChangeInputLink(controller, subGraph, inputChannels);

                IList outputChannels = ChangeOutputChannel(existingStage, newStage);
                ChangeOutputLink(controller, subGraph, outputChannels);

                // newStage is added before the old node is looked up and moved, so the sub-graph
                // exists in the dataflow when the old node is nested.
                StageCopier.AddStage(controller, newStage, subGraph);
                CanvasNode existingNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(existingStage) as CanvasNode;

                if (existingNode != null)
                {
                    subGraph.Location = new PointF(existingNode.Location.X, existingNode.Location.Y);
                    subGraph.AddNode(existingNode);
                    // The old stage leaves the outer dataflow and joins newStage's child dataflow.
                    // It keeps its canvas node, which is now inside subGraph.
                    controller.Dataflow.RemoveNode(existingStage);
                    newStage.ChildDataflow.AddNode(existingStage);
                    AddSubGraphInternalChannel(controller, newStage, existingStage, subGraph, true);
                    AddSubGraphInternalChannel(controller, newStage, existingStage, subGraph, false);
                }
            }
        }

        /// <summary>
        /// Sub-graph version of the link move: link i is pointed at InputCanvasPorts[i]. When the
        /// array is null, the links keep their current target.
        /// </summary>
        private static void ChangeInputLink(IFlowController controller, CanvasSubGraph newSubGraph, IList inputChannels)
        {
            var inputIndex = 0;
            foreach (IDataflowChannel dataflowChannel in inputChannels)
            {
                var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as ICanvasLink;
                if (canvasLink != null)
                {
                    ICanvasPort[] inputPorts = newSubGraph.InputCanvasPorts;
                    if (inputPorts != null)
                    {
                        canvasLink.ToCanvasPort = inputPorts[inputIndex];
                    }
                }
                ++inputIndex;
            }
        }

        /// <summary>
        /// Points link i's source at OutputCanvasPorts[i], leaving it alone when there are no
        /// output canvas ports.
        /// </summary>
        private static void ChangeOutputLink(IFlowController controller, CanvasSubGraph newSubGraph, IList outputChannels)
        {
            var outputIndex = 0;
            foreach (IDataflowChannel dataflowChannel in outputChannels)
            {
                var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as ICanvasLink;
                if (canvasLink != null)
                {
                    ICanvasPort[] outputPorts = newSubGraph.OutputCanvasPorts;
                    if (outputPorts != null)
                    {
                        canvasLink.FromCanvasPort = outputPorts[outputIndex];
                    }
                }
                ++outputIndex;
            }
        }

        /// <summary>
        /// Adds one channel inside the sub-graph between an outer port of subGraphStage and the
        /// nested node. It is made in ChildDataflow and linked on canvasSubGraph, and the link is
        /// associated but not added to the main canvas.
        /// </summary>
        private static void AddSubGraphInternalChannel(IFlowController controller, Stage subGraphStage,
            IDataflowNode dataflowNode, CanvasSubGraph canvasSubGraph, bool isInputChannel)
        {
            if(controller != null && subGraphStage != null && dataflowNode != null)
            {
                IDataflowPort dataflowFromPort = null;
                IDataflowPort dataflowToPort = null;
                if(isInputChannel)
                {
                    int inputPortsCount = subGraphStage.InputPorts.Length;
                    if(inputPortsCount > 0)
                    {
                        // For inputs, the last outer input port feeds the nested stage's first
                        // open input.
                        dataflowFromPort = subGraphStage.InputPorts[inputPortsCount - 1];
                        dataflowToPort = GetOpenPort(dataflowNode.InputPorts);
                    }
                }
                else
                {
                    // Inside the sub-graph, the nested stage's first open output feeds the last
                    // outer output port.
                    int outputPortsCount = subGraphStage.OutputPorts.Length;
                    if(outputPortsCount > 0)
                    {
                        dataflowFromPort = GetOpenPort(dataflowNode.OutputPorts);
                        dataflowToPort = subGraphStage.OutputPorts[outputPortsCount - 1];
                    }
                }

                // With no open port on the nested node, or no outer port, no internal channel is
                // made.
                if (dataflowFromPort != null && dataflowToPort != null)
                {
                    IDataflowChannel dataflowChannel = subGraphStage.ChildDataflow.AddChannel(dataflowFromPort, dataflowToPort, true);

                    ICanvasPort fromPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowFromPort) as ICanvasPort;
                    ICanvasPort toPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowToPort) as ICanvasPort;
                    if (fromPort != null && toPort != null)
                    {
                        var link = canvasSubGraph.CreateLink(fromPort, toPort) as CanvasLink;
                        if (link != null && dataflowChannel != null)
                        {
                            controller.ModelViewAssociation.AddAssociation(link, dataflowChannel);
                        }
                    }

                    FireStageEvent(dataflowFromPort, false);
                    FireStageEvent(dataflowToPort, true);
                }
            }
        }

        // Gets the first unused port
        private static IDataflowPort GetOpenPort(IEnumerable<IDataflowPort> ports)
        {
            // Returns null when the list is empty or every port already has a channel.
            return ports.FirstOrDefault(port => port.Channel == null);
        }
    }
}

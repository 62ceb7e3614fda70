/*
 * Rebuilds a dataflow's canvas from its model alone, when there is no saved layout. The canvas and
 * the model-to-view association are first cleared. Nodes are then drawn by walking downstream from
 * every source node, links are built from the channels, and reports are added last in a row. Every
 * canvas object is registered in the controller's ModelViewAssociation. Later steps look up that
 * association, so the order of these steps matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using log4net;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;

using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.ClientInterfaces;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;

using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.NoCanvas {
	public class CanvasGenerator {
		private static readonly ILog log = LogManager.GetLogger(typeof(CanvasGenerator));
		
		private CanvasObjectBuilder builder;

		public CanvasGenerator(CanvasObjectBuilder canvasObjectBuilder) {
			if(canvasObjectBuilder == null) {
				throw new ArgumentNullException("canvasObjectBuilder");
			}

			this.builder = canvasObjectBuilder;
		}

		/// <summary>
		/// Generates a canvas and associates the canvas objects to the given
		/// dataflow and dataflow nodes.
		/// </summary>
		/// <param name="controller">The controller holding the dataflow and its canvas.</param>
		public void GenerateCanvas(DataflowController controller) {
			// A source node is a node with no input ports, or one whose input ports have no
			// channel. Only nodes that are AbstractDataflowNode are kept.
			List<AbstractDataflowNode> sourceNodes = new List<AbstractDataflowNode>();

			// Reset canvas.
			controller.Canvas.Clear();
			// Reset association.
			controller.ModelViewAssociation.Clear();

			foreach(IDataflowNode node in controller.Dataflow.Structure.Nodes) {
				// We can consider any node with no input ports, or
				// with input ports without channels to be a source node.
				bool possibleSourceNode = true;

				IDataflowPort[] inputPorts = node.InputPorts;
				if(inputPorts.Length > 0) {
					foreach(IDataflowPort port in inputPorts) {
						if(port.Channel != null) {
							possibleSourceNode = false;
							break;
						}
					}
				}

				if(possibleSourceNode == true) {
					AbstractDataflowNode abstractNode = node as AbstractDataflowNode;
					if(abstractNode != null) {
						sourceNodes.Add(abstractNode);
					}
				}
			}

			// With no source node, the method logs and returns, leaving the canvas empty, with no
			// links or reports.
			if(sourceNodes.Count > 0) {
				int Y = 100;
				//  Lay out each source node and the nodes downstream of it
				foreach(AbstractDataflowNode currentNode in sourceNodes) {
					// Each source starts a row at x 100. With three sources, the rows start at y
					// 100, 150 and 200.
					BuildCanvasNode(controller, currentNode, new PointF(100, Y));
					Y += 50;
				}
			}
			else {
				log.Debug("Can not find the source node");
				return;
			}
			
			// Links are built only after the nodes, because each link looks up canvas ports
			// through the association that the node-building step fills.
			foreach(IDataflowChannel channel in controller.Dataflow.Structure.Channels) {
				BuildCanvasLink(channel, controller);
			}

			PointF nextLocation = new PointF(100, 300);
			// Reports go in one row at y 300, spaced 150 apart. Three reports land at x 100, 250
			// and 400.
			foreach(Report reportNode in controller.Dataflow.Reports.Nodes) {
				BuildReportNode(reportNode, controller, nextLocation);
				nextLocation.X += 150;
			}
			log.Debug("Finished Generating Canvas for Dataflows without View Data");
		}

		/// <summary>
		/// Channels missing either end are skipped. So are channels whose model ports have no
		/// associated canvas port, for example ports on nodes never reached from a source.
		/// </summary>
		private void BuildCanvasLink(IDataflowChannel channel, DataflowController controller) {
			if(channel.FromPort == null) {
				return;
			}

			if(channel.ToPort == null) {
				return;
			}

			IDataflowPort thisPort = controller.Dataflow.Structure.FindOutputPortByID(channel.FromPort.ID);
			IDataflowPort thatPort = controller.Dataflow.Structure.FindInputPortByID(channel.ToPort.ID);

			ICanvasPort thisCanvasPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(thisPort) as ICanvasPort;
			ICanvasPort thatCanvasPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(thatPort) as ICanvasPort;

			if(thisCanvasPort == null || thatCanvasPort == null) {
				return;
			}

			ICanvasLink link = controller.Canvas.CreateLink(thisCanvasPort, thatCanvasPort);

			Stage fromStage = channel.FromPort.DataflowNode as Stage;
			Stage toStage = channel.ToPort.DataflowNode as Stage;
			if(fromStage != null && toStage != null) {
				log.Debug(string.Format(
					"Created Link From: {0} to {1}",
					fromStage.DescriptorName, toStage.DescriptorName
				));
			}

			controller.ModelViewAssociation.AddAssociation(link, channel);
		}

		/// <summary>
		/// PointF is a struct, so each call works on its own copy of nextLocation. Example: a node
		/// at (100,100) places its first child at (250,100) and its second child at (250,150); the
		/// caller's point does not change. The association is added before recursing, and that lets
		/// the check below skip nodes already drawn.
		/// </summary>
		private void BuildCanvasNode(DataflowController controller, AbstractDataflowNode dataflowNode, PointF nextLocation) {
			CanvasNode canvasNode = CreateNode(dataflowNode, controller.Canvas);
			if(canvasNode != null) {
				canvasNode.Text = dataflowNode.Name;
				canvasNode.Painter = dataflowNode.StagePainter;
				canvasNode.SetImage();

				controller.ModelViewAssociation.AddAssociation(canvasNode, dataflowNode);
				controller.Canvas.Add(canvasNode);

				canvasNode.Location = nextLocation;
				nextLocation.X += 150;

				log.Debug("Created Node: " + dataflowNode.Name);

				if(dataflowNode.OutputPorts.Length > 0) {
					foreach(IDataflowPort outputPort in dataflowNode.OutputPorts) {
						if(outputPort.Channel != null) {
							IDataflowPort inputPort = outputPort.Channel.GetOtherPort(outputPort);
							if(inputPort != null) {
								AbstractDataflowNode downstreamNode = inputPort.DataflowNode as AbstractDataflowNode;
								if(downstreamNode != null) {
									// A node reached twice, through a shared child or a cycle, is
									// drawn only once, because it already has a canvas object.
									if(controller.ModelViewAssociation.GetAssociatedCanvasObject(downstreamNode) == null) {
										BuildCanvasNode(controller, downstreamNode, nextLocation);
										nextLocation.Y += 50;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only Stage, Input and Output nodes get a canvas node; Input and Output use a BuiltInSpec
		/// flagged true or false. Any other type returns null, and then BuildCanvasNode skips that
		/// node and everything downstream of it.
		/// </summary>
		private CanvasNode CreateNode(AbstractDataflowNode dataflowNode, ICanvasFactory canvas) {
			CanvasNode node = null;

			if(dataflowNode is Stage) {
				Stage stageNode = dataflowNode as Stage;
				node = builder.BuildCanvasNode(new StageSpec(stageNode.DescriptorName), stageNode, canvas);
			}
			else if(dataflowNode is Input) {
				node = builder.BuildCanvasNode(new BuiltInSpec(true), canvas);
			}
			else if(dataflowNode is Output) {
				node = builder.BuildCanvasNode(new BuiltInSpec(false), canvas);
			}
			
			if(node != null) {
				node.Text = dataflowNode.Name;
			}
			return node;
		}

		private void BuildReportNode(Report report, DataflowController controller, PointF nextLocation) {
			// The argument's static type is Report, so C# overload resolution picks the Report
			// overload of CreateNode.
			CanvasNode canvasNode = CreateNode(report, controller.Canvas);
			if(canvasNode != null) {
				controller.ModelViewAssociation.AddAssociation(canvasNode, report);
				controller.Canvas.Add(canvasNode);

				canvasNode.Location = nextLocation;
			}
		}

		private CanvasNode CreateNode(Report reportNode, ICanvasFactory canvas) {
			CanvasNode node = builder.BuildCanvasNode(new ReportSpec(reportNode.DescriptorName), canvas);

			if(node != null) {
				node.Text = reportNode.Name;
				node.Painter = reportNode.ReportPainter;
				node.SetImage();
			}
			return node;
		}
	}
}

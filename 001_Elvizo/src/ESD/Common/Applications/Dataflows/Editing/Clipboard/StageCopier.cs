using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

using log4net;

using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;

using Elvizo.ESD.Managers.Painters;

using Elvizo.ESD.ClientInterfaces;

using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard
{
    /// <summary>
    /// Copies stages, channels, ports and nested child dataflows, and places the copies on the
    /// canvas. StageBuilder, CanvasObjectBuilder, BuiltInNodeFactory and ChannelFactory must be set
    /// before copying; without a StageBuilder, CopyStage returns null.
    /// </summary>
    public class StageCopier
    {
        // Properties
        private StageBuilder stageBuilder = null;

        private static readonly ILog log =
            LogManager.GetLogger( typeof( StageCopier ) );
        private CanvasObjectBuilder canvasObjectBuilder = null;
        /// <summary>
        /// Added to both X and Y of every node and link placed through AddNodeToCanvas and
        /// AddLinkToCanvas. For example, an offset of 20 moves a node at (100, 50) to (120, 70).
        /// </summary>
        private int _pasteOffset;

        #region public StageBuilder StageBuilder

        public StageBuilder StageBuilder
        {
            get
            {
                return stageBuilder;
            }
            set
            {
                stageBuilder = value;
            }
        }

        #endregion

        #region public CanvasObjectBuilder CanvasObjectBuilder

        public CanvasObjectBuilder CanvasObjectBuilder
        {
            get
            {
                return canvasObjectBuilder;
            }
            set
            {
                canvasObjectBuilder = value;
            }
        }

        #endregion

        
        #region public BuiltInNodeFactory BuiltInNodeFactory

        public BuiltInNodeFactory BuiltInNodeFactory { get; set; }

        #endregion

		#region public ChannelFactory ChannelFactory

		public ChannelFactory ChannelFactory { get; set; }

		#endregion        

        #region public int PasteOffset

        public int PasteOffset
        {
            get
            {
                return this._pasteOffset;
            }
            set
            {
                this._pasteOffset = value;
            }
        }

        #endregion

        #region public bool AddStage(DataflowController controller, Stage newStage,
		//                              CanvasNode canvasNode)

        /// <summary>
		/// Adds a new Stage to a Canvas and Model
		/// </summary>
        /// <param name="controller"></param>
		/// <param name="newStage"></param>
		/// <param name="canvasNode"></param>
		/// <returns></returns>
        public bool AddStage(DataflowController controller, Stage newStage,
		                              CanvasNode canvasNode)
        {
            // The stage joins the model before its image is built, so the painter initializes
            // against a stage that is already in the dataflow.
            AddNode( controller, canvasNode, newStage );
            SetNodeImage( canvasNode, newStage );
            return true;
        }

        #endregion

        #region public bool AddStage(DataflowController controller, CanvasNode canvasNode, Stage newStage)

        /// <summary>
        /// Adds a new Stage to a Canvas and Model
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="canvasNode"></param>
        /// <param name="newStage"></param>
        /// <returns></returns>
        public bool AddStage( DataflowController controller, CanvasNode canvasNode, 
                Stage newStage )
        {
            AddNode( controller, canvasNode, newStage );
            SetNodeImage( canvasNode, newStage );
            return true;
        }

        #endregion

        #region public void AddStage(DataflowController controller, Stage newStage, CanvasSubGraph subGraph)

        public void AddStage(DataflowController controller, Stage newStage, CanvasSubGraph subGraph)
        {
            // Unlike the CanvasNode overloads, this one sets no node image, because a subgraph is
            // not given a painter here.
            AddNode(controller, subGraph, newStage);
        }

        #endregion

        #region public void AddChannel(DataflowController controller, CanvasLink channelLink,
		//                               IDataflowPort fromPort, IDataflowPort toPort, 
		//                               List<FieldRename> fieldRenames,
		//                               List<FieldTypeChange> fieldTypeChanges)

        /// <summary>
		/// Adds a new Channel to a Canvas and Model.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="channelLink"></param>
		/// <param name="fromPort"></param>
		/// <param name="toPort"></param>
		/// <param name="fieldRenames"></param>
		/// <param name="fieldTypeChanges"></param>
		public void AddChannel(DataflowController controller, CanvasLink channelLink, 
		                              IDataflowPort fromPort, IDataflowPort toPort, 
		                              List<FieldRename> fieldRenames,
		                              List<FieldTypeChange> fieldTypeChanges)
        {
			// AddLink returns an IDataflowChannel. Field changes are copied only when that result
			// is a concrete Channel; otherwise the renames and type changes are dropped without
			// notice.
			Channel newChannel = AddLink (controller, channelLink, fromPort, toPort) as Channel;

			if (newChannel != null)
			{
				CopyFieldChanges (fieldRenames, fieldTypeChanges, newChannel);
			}
        }

        #endregion

        #region public void SetNodeImage(CanvasNode node, Stage stage)

        /// <summary>
        /// The painter must be initialized with the stage model before SetImage, or the node would
        /// render an image that has not been built.
        /// </summary>
        public void SetNodeImage(CanvasNode node, Stage stage)
        {
			// Ensure that the image is built for the node's painter.
			stage.StagePainter.Initialize(stage.Model);

            node.Painter = stage.StagePainter;
            node.SetImage();
        }

        #endregion

        #region public void AddNode(DataflowController controller, ICanvasNode node, Stage stage)

        public void AddNode(DataflowController controller, ICanvasNode node, Stage stage)
        {
            // The model is updated before the canvas, so the association made in AddNodeToCanvas
            // refers to a stage already in the dataflow.
            controller.Dataflow.AddNode(stage);
            AddNodeToCanvas(controller, node, stage);
        }

        #endregion

        #region public IDataflowChannel AddLink(DataflowController controller, ICanvasLink link,

		//                                   IDataflowPort fromPort, IDataflowPort toPort,
		//                                   )

        public IDataflowChannel AddLink(DataflowController controller, ICanvasLink link,
		                                   IDataflowPort fromPort, IDataflowPort toPort)
        {
            IDataflowChannel channel = controller.Dataflow.AddChannel(fromPort, toPort);
            AddLinkToCanvas(controller, link, channel);

            return channel;
        }

        #endregion

        #region public void AddNodeToCanvas(DataflowController controller,

		//                                    ICanvasNode canvasNode,
		//                                    AbstractDataflowNode dataflowNode)

        public void AddNodeToCanvas(DataflowController controller,
		                                    ICanvasNode canvasNode,
		                                    AbstractDataflowNode dataflowNode)
        {
            // The paste offset is applied on every call, so passing the same node twice shifts it
            // twice.
            canvasNode.Location = new PointF(
                canvasNode.Location.X + this._pasteOffset,
                canvasNode.Location.Y + this._pasteOffset );

            controller.Canvas.Add((ICanvasObject)canvasNode);
            controller.ModelViewAssociation.AddAssociation(canvasNode, dataflowNode);

            // The second argument is passed as true, so each pasted object is added to the current
            // selection; a multi-object paste leaves all the copies selected.
            controller.Canvas.SetSelection( canvasNode, true);
        }

        #endregion

        #region private void AddLinkToCanvas(DataflowController controller, ICanvasLink canvasLink, IDataflowChannel channel)

        /// <summary>
		/// Adds a new CanvasLink to a CanvasPort
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="canvasLink"></param>
		/// <param name="channel"></param>
        private void AddLinkToCanvas(DataflowController controller, ICanvasLink canvasLink, IDataflowChannel channel)
        {
            // The link is positioned and associated here but never added to the canvas in this
            // method. Links made by CreateCanvasLink already come from the canvas itself.
            canvasLink.Location = new PointF(
                canvasLink.Location.X + this._pasteOffset,
                canvasLink.Location.Y + this._pasteOffset);

            controller.ModelViewAssociation.AddAssociation(canvasLink, channel);
            controller.Canvas.SetSelection( canvasLink, true );
        }

        #endregion

        #region public Stage CopyStage(Stage stage)

        public Stage CopyStage(Stage stage)
        {
            return CopyStage( stage, null, null );
        }

        #endregion

        #region public Stage CopyStage(Stage stage, Hashtable portMappings)

        public Stage CopyStage(Stage stage, Hashtable portMappings)
        {
            // The same table serves both input and output mappings, so input and output port IDs
            // share one key space.
            return CopyStage( stage, portMappings, portMappings );
        }

        #endregion

        #region public Stage CopyStage(Stage stage, Hashtable inputPortMappings, Hashtable outputPortMappings)

        /// <summary>
        /// Creates a new Stage which is a copy of the input Stage, with an incremented
        /// id value. If the Stage has dynamic ports, added ports will have matching ids.
        /// </summary>
		/// <param name="stage"></param>
		/// <param name="inputPortMappings"></param>
		/// <param name="outputPortMappings"></param>
		/// <returns></returns>
        public Stage CopyStage(Stage stage, Hashtable inputPortMappings, Hashtable outputPortMappings )
        {
            // Steps run in a fixed order. Port mappings are recorded against the ports the builder
            // creates, before dynamic ports are appended. Dynamic ports are then added only for
            // the count the builder did not create.
            Stage newStage = null;

            if ( stageBuilder != null )
            {
                // Build Stage
                newStage = stageBuilder.ConstructStage(stage);

                // Copy existing child Dataflow
                newStage.ChildDataflow = CopyChildDataflow(stage.ChildDataflow);
			
                // Copy child view data
                newStage.ChildViewData = stage.ChildViewData;
			
                // A null mapping table skips mapping altogether. The single-argument CopyStage
                // passes null for both tables.
                if ( inputPortMappings != null )
                {
					SetPortMappings(stage.InputPorts, newStage.InputPorts,
                                    inputPortMappings, "input" );
                }

                if ( outputPortMappings != null )
                {
                    SetPortMappings(stage.OutputPorts, newStage.OutputPorts,
                                    outputPortMappings, "output" );
                }

				newStage.ViewData = stage.ViewData;
                // Copy Stage Settings
                newStage.Settings = (stage.Settings == null ? null : (string)stage.Settings.Clone());
                newStage.ServerId = stage.ServerId;
                
                // Copy Stage options
				newStage.Options = stage.Options;

				// Model doesn't currently have a way to get this information. It should.
				// For now, 'cast' to the derived Model interface.
				IStageOptionsModel sourceStageModel = stage.Model as IStageOptionsModel;
				// Only models that implement IStageOptionsModel carry these values. For any other
				// model the option properties are left as the builder set them.
				IStageOptionsModel destinationStageModel = newStage.Model as IStageOptionsModel;
				if (sourceStageModel != null && destinationStageModel != null)
				{
					// copy read-only properties as well.
					destinationStageModel.IsGlobalOptionsOverriden = sourceStageModel.IsGlobalOptionsOverriden;
					destinationStageModel.NumberOfRuntimeInstances = sourceStageModel.NumberOfRuntimeInstances;
					destinationStageModel.InitialOptionValues = sourceStageModel.InitialOptionValues;

					// copy other property values
					destinationStageModel.BatchSize = sourceStageModel.BatchSize;
					destinationStageModel.Distributed = sourceStageModel.Distributed;
					destinationStageModel.GroupFieldName = sourceStageModel.GroupFieldName;					
				}

                // Copy node name
                newStage.Name = (string)stage.Name.Clone();
                
                // Add Dynamic Ports
                newStage = AddDynamicPorts( newStage, stage, true, inputPortMappings );
                // The value returned replaces newStage, but AddDynamicPorts always returns the
                // stage it was given.
                newStage = AddDynamicPorts( newStage, stage, false, outputPortMappings );
				ChangeVisualCue(stage, newStage);
            }

            return newStage;
        }

        #endregion

		#region private void ChangeVisualCue(Stage stage, Stage newStage)

		/// <summary>
		/// Copies the unconfigured flag onto both the visual cue and the status painter, and the
		/// remote server mark onto the status painter. Each copy
		/// is skipped without notice when its source or target is missing or has a different type.
		/// </summary>
		private void ChangeVisualCue(Stage stage, Stage newStage)
		{
			DataflowNodeVisualCue oldStageVisualCue = stage.VisualCue;
			DataflowNodeVisualCue newStageVisualCue = newStage.VisualCue;

			if (oldStageVisualCue == null || newStageVisualCue == null)
				return;

			// Copy fields that do not already get copied when the stage was built.
			newStage.VisualCue.StageUnConfig = stage.VisualCue.StageUnConfig;
            
            var oldStagePainter = stage.StagePainter as StatusPainter;
            var newStagePainter = newStage.StagePainter as StatusPainter;

            if ( oldStagePainter == null || newStagePainter == null)
                return;
            
            newStagePainter.StageUnConfig = oldStagePainter.StageUnConfig;
            newStagePainter.RemoteServer = oldStagePainter.RemoteServer;
		}

		#endregion

		#region public Channel CopyChannel(Channel channel, Hashtable portMappings)

		/// <summary>
        /// Creates a new Channel which is a copy of the input Channel, with incremented
        /// from and to port id values.
        /// </summary>
		/// <param name="channel"></param>
		/// <param name="portMappings"></param>
		/// <returns></returns>
		public Channel CopyChannel(Channel channel, Hashtable portMappings)
        {
            // Returns null when either endpoint has no mapping, for example when the channel leads
            // to a node that was not copied. Callers must skip a null result.
            Channel newChannel = null;

			IDataflowPort fromPort = channel.FromPort;
			IDataflowPort toPort = channel.ToPort;
			// A channel whose FromPort or ToPort is null throws here before the mapping lookup.
			IDataflowPort newFromPort = portMappings[ fromPort.ID ] as IDataflowPort;
			IDataflowPort newToPort = portMappings[ toPort.ID ] as IDataflowPort;
						
			if ( newFromPort != null && newToPort != null )
			{
                log.DebugFormat("creating new channel with from port id {0}, to port id {1}",
				                newFromPort.ID, newToPort.ID);
						
				// Copy fields
				newChannel = ChannelFactory.CreateChannel(newFromPort, newToPort);
				// Copy field renames.
				CopyFieldChanges(channel, newChannel);
			}

			return newChannel;
		}

		private static void CopyFieldChanges(Channel sourceChannel, Channel targetChannel)
		{
			CopyFieldChanges(sourceChannel.FieldRenames, sourceChannel.FieldTypeChanges,
			                 targetChannel);
		}

		/// <summary>
		/// Each entry is rebuilt as a new object, so editing the copy's renames or type changes
		/// never touches the source channel. Either list being null throws.
		/// </summary>
		private static void CopyFieldChanges(List<FieldRename> fieldRenames,
		                                     List<FieldTypeChange> fieldTypeChanges,
		                                     Channel targetChannel)
		{
			foreach (FieldRename rename in fieldRenames)
			{
				targetChannel.FieldRenames.Add(new FieldRename(rename.OriginalName, rename.NewName));
			}

			foreach (FieldTypeChange typeChange in fieldTypeChanges)
			{
				targetChannel.FieldTypeChanges.Add(new FieldTypeChange()
				                                   	{
				                                   		FieldName = typeChange.FieldName,
				                                   		FromType = typeChange.FromType,
				                                   		ToType = typeChange.ToType,
				                                   		Pattern = typeChange.Pattern,
				                                   		Locale = typeChange.Locale                                   		
				                                   	});
			}
		}

		#endregion

        #region private Stage AddDynamicPorts( Stage newStage, Stage stage, bool input)

        // Stages with dynamic ports initially have no ports in their model, so the GUI
        // can see whether or not there are ports. The GUI takes a stage and builds it's
        // model as a copy of the stage, but also adds the ports to the model, adding the
        // stage ports to the GUI based on the model.

        private Stage AddDynamicPorts( Stage newStage, Stage stage, bool input, Hashtable portMappings )
        {
            // Only the leading ports, indices 0 up to the difference, are copied. This assumes the
            // extra dynamic ports on the source are also the first ones. For example, with 3
            // source ports and 1 built port, source ports 0 and 1 are copied.
            IDataflowPort[] currentPorts = input ? stage.InputPorts : stage.OutputPorts;
            IDataflowPort[] newPorts = input ? newStage.InputPorts : newStage.OutputPorts;

            int currPortCount = currentPorts == null ? 0 : currentPorts.Length;
            int newPortCount = newPorts == null ? 0 : newPorts.Length;

            int numPortDifference = currPortCount - newPortCount;

            if ( numPortDifference > 0 )
            {
                for (int i = 0; i < numPortDifference; i++)
                {
                    // CopyPort returns null for any port that is not a concrete Port. A null would
                    // then be passed to AddInputPort and used for newPort.ID below.
                    IDataflowPort newPort = CopyPort(currentPorts[i], input);
					
                    if ( input )
                        newStage.AddInputPort( newPort );
                    else
                        newStage.AddOutputPort( newPort );
					
					// An existing mapping is kept, so a port already matched by label or name in
					// SetPortMappings is not remapped to the dynamic copy.
					if (portMappings != null && !portMappings.ContainsKey(currentPorts[i].ID))
					{
	                    string type = "output";
	                    if (input)
	                    	type = "input";
	                    log.DebugFormat("mapping {0} port id {1} to new port id {2}", 
										type, currentPorts[i].ID, newPort.ID);
	                    portMappings.Add( currentPorts[i].ID, newPort );
					}
                    
                    // Rewrites references to the old port ID in the stage settings so that they
                    // point at the new port.
                    newStage.UpdateSettings(currentPorts[i].ID, newPort.ID);
                }
            }
            else
            if ( numPortDifference < 0 )
            {
                // A copy with more ports than its source is only logged. The extra ports are left
                // as they are.
                log.Error("While copying a stage, there were " + Math.Abs(numPortDifference) + " more " +
                    ( input ? "input" : "output" ) + " ports on the Stage than in the Model for " +
                    stage.Name );
            }
            return newStage;
        }

        #endregion
		
		#region public IDataflowPort CopyPort( IDataflowPort originalPort )
		
        /// <summary>
        /// Only label, name, the dynamic flag and the optional flag are carried over. The schema,
        /// ID and channel are not copied. The input flag is unused.
        /// </summary>
        public IDataflowPort CopyPort( IDataflowPort originalPort, bool input )
        {
            Port newPort = null;

            if ( originalPort is Port )
            {
                    newPort = new Port(
                        new PortSpecification()
                        {
                          label = originalPort.Label,
                          name = originalPort.Name,
                          Dynamic = originalPort.IsDynamic,
                          Optional = originalPort.IsOptional
                		}
                    );
            }
			
            return newPort;
        }

		#endregion
        
		#region public CanvasNode CopyCanvasNode(Stage stage, CanvasNode canvasNode, ICanvasFactory canvas, DataflowController controller, Point point)

		/// <summary>
		/// Make a copy of the CanvasNode preserving the same properties of the existing node.
		/// </summary>
		/// <param name="stage"></param>
		/// <param name="canvasNode">The node to copy</param>
		/// <param name="canvas"></param>
		/// ///<param name="controller"></param>
		/// ///<param name="point">The point where the node is copied</param>
		/// <returns></returns>
		public CanvasNode CopyCanvasNode(Stage stage, CanvasNode canvasNode, ICanvasFactory canvas, DataflowController controller, Point point, Boolean isSameName = false)
		{
		    // Unless isSameName is true, the stage passed in is renamed in place before the node
		    // is built. The caller's Stage object changes.
		    if (!isSameName)
		    {
                stage.Name = controller.GenerateStageLabelForCopy(stage);
		    }
		    CanvasNode copyCanvasNode = CopyCanvasNode(stage, point, canvas);
			return copyCanvasNode;
		}

		#endregion

		#region public CanvasNode CopyCanvasNode(Stage stage, Point point)

		/// <summary>
		/// Make a copy of the CanvasNode.
		/// </summary>
		/// <param name="stage"></param>
		/// <param name="point">The point where the node is copied</param>
		/// <param name="canvas"></param>
		/// <returns></returns>
		public CanvasNode CopyCanvasNode(Stage stage, Point point, ICanvasFactory canvas)
		{
		    return CreateCanvasNode( stage, stage.StageMetadata.StageInfo.Name,
                							stage.Name,point.X,point.Y, stage.StagePainter,
                							canvas);
		}

		#endregion

		#region public CanvasNode CreateCanvasNode(AbstractDataflowNode dataflowNode, string name, string label,
		//                                           float xPos, float yPos, IPainter painter,
		//                                           ICanvasFactory canvas)

		/// <summary>
		/// Make a CanvasNode from the appropriate properties of the node.
		/// To be used when restoring from cut.
		/// </summary>
		/// <param name="dataflowNode"></param>
		/// <param name="name"></param>
		/// <param name="label">The name that contains white spaces</param>
		/// <param name="xPos"></param>
		/// <param name="yPos"></param>
		/// <param name="painter"></param>
		/// <param name="canvas"></param>
		/// <returns></returns>
		public CanvasNode CreateCanvasNode(AbstractDataflowNode dataflowNode, string name, string label,
		                                   float xPos, float yPos, IPainter painter,
		                                   ICanvasFactory canvas)
		{
		    // The spec is built from the stage type name, not the stage name. The label, which may
		    // contain spaces, goes to Text.
		    CanvasNode newNode = canvasObjectBuilder.BuildCanvasNode(new StageSpec( name ), dataflowNode, canvas );

		    newNode.Location = new PointF(xPos, yPos);
		    newNode.Painter = painter;
		    (newNode).Text = label;
		    // The image is set before ports are added. Ports added afterwards are created by
		    // MakePort.
		    newNode.SetImage();
		    
			newNode = AddCanvasNodePorts(newNode, true, dataflowNode.InputPorts);
			newNode = AddCanvasNodePorts(newNode, false, dataflowNode.OutputPorts);
			return newNode;
		}

		#endregion

        #region /// private CanvasNode AddCanvasNodePorts(CanvasNode canvasNode, bool input, IDataflowPort[] desiredPorts)

        /// <summary>
        /// Add Canvas Ports to a node. Not worried about making them the same id as the
        /// Model ports, the Model will handle that internally as the port setting is
        /// handled
        /// </summary>
        /// <param name="canvasNode"></param>
        /// <param name="input"></param>
        /// <param name="desiredPorts"></param>
        /// <returns></returns>
        private CanvasNode AddCanvasNodePorts(CanvasNode canvasNode, bool input, IDataflowPort[] desiredPorts)
        {
            // Only adds ports to reach the model's count. Canvas ports match model ports by
            // position, not by ID.
            ICanvasPort[] currentPorts = input ? canvasNode.InputCanvasPorts : canvasNode.OutputCanvasPorts;

            int currPortCount   = currentPorts == null ? 0 : currentPorts.Length;
            int desiredPortCount = desiredPorts == null ? 0 : desiredPorts.Length;

            int numPortDifference = desiredPortCount - currPortCount;

            if ( numPortDifference > 0 )
            {
                for (int i = 0; i < numPortDifference; i++)
                {
                    canvasNode.MakePort(input);
                }
            }
            else
            if ( numPortDifference < 0 )
            {
                log.Error("While copying a stage, there were " + Math.Abs(numPortDifference) + " more " +
                    ( input ? "input" : "output" ) + " ports on the CanvasNode than in the Model for " +
                    canvasNode.Label );
            }

            return canvasNode;
        }

        #endregion

	    #region public CanvasLink CopyLink ( DataflowController controller, CanvasPort fromPort, CanvasPort toPort
		
		public CanvasLink CopyCanvasLink ( DataflowController controller, ICanvasPort canvasFromPort, ICanvasPort canvasToPort )
        {
            return CreateCanvasLink(controller, canvasFromPort, canvasToPort);
        }

		#endregion

		#region public CanvasLink CreateCanvasLink (DataflowController controller, CanvasPort fromPort, CanvasPort toPort
		
		public CanvasLink CreateCanvasLink ( DataflowController controller, ICanvasPort canvasFromPort, ICanvasPort canvasToPort )
		{
			// Returns null if the canvas returns a link that is not a CanvasLink.
			return controller.Canvas.CreateLink(canvasFromPort, canvasToPort) as CanvasLink;
		}

		#endregion
		
		#region public void AddPortAssociation ( DataflowController controller, IDataflowPort port, ICanvasPort canvasPort
		
		public void AddPortAssociation ( DataflowController controller, IDataflowPort port, ICanvasPort canvasPort )
		{
            controller.ModelViewAssociation.AddAssociation( canvasPort, port );
		}

		#endregion

        #region public void ReplaceStageInSubGraph(fromNode, toStage, existingNode, existingStage)

		/// <summary>
		/// Removes the provided "existing" canvas node and Stage from the Canvas and 
		/// ModelViewAssociation and the new Canvas Node/Stage combination in this
		/// Canvas and ModelViewAssociation.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="parentCanvasNode"></param>
		/// <param name="newNode"></param>
		/// <param name="newStage"></param>
		/// <param name="existingNode"></param>
		/// <param name="existingStage"></param>
		public void ReplaceStageInSubGraph(DataflowController controller, CanvasSubGraph parentCanvasNode, CanvasNode newNode, 
                    Stage newStage, CanvasNode existingNode, Stage existingStage)
        {
			IModelViewAssociation modelViewAssociation = controller.ModelViewAssociation;
			
			// Does nothing unless the subgraph maps to a Stage that has a child dataflow.
			if (modelViewAssociation.GetAssociatedModelObject( parentCanvasNode ) is Stage parentStage)
            {
				Dataflow childDataflow = parentStage.ChildDataflow;
				if (childDataflow == null)
					return;
				
				// Add the new Stage and CanvasNode to the Child Dataflow
				childDataflow.AddNode(newStage);
				// The new node is added and associated before the old one is removed, so the child
				// canvas is never left without a node in that slot.
				parentCanvasNode.Add(newNode);
                
				// Add the new Stage to Canvas Node Association
				modelViewAssociation.AddAssociation( newNode, newStage );
				SetNodeImage( newNode, newStage );
                
				// Remove the exisiting Stage from Canvas Node Association
				modelViewAssociation.RemoveAssociation(existingNode, existingStage);

				// Remove the existing Stage from the Child Dataflow
				childDataflow.RemoveNode(existingStage);
				// Remove the existing Canvas Node from the Child Canvas
				parentCanvasNode.Remove(existingNode);
            }
        }

        #endregion

		#region private void SetPortMappings(IDataflowPort[] sourceStagePorts, IDataflowPort[] targetStagePorts, Hashtable mappings, string type)
		
		/// <summary>
		/// Creates mappings from the (g)(i)d of the source ports to their corresponding
		/// target stage ports and puts the mapping into the provided hash table.
		/// </summary>
		/// <param name="sourceStagePorts"></param>
		/// <param name="targetStagePorts"></param>
		/// <param name="mappings"></param>
		/// <param name="type"></param>
		private void SetPortMappings(IDataflowPort[] sourceStagePorts, IDataflowPort[] targetStagePorts, 
                                             Hashtable mappings, string type)
		{
			// Only ports that have a channel are mapped. Every port must be a concrete Port, or
			// the foreach cast throws. A match on either label or name counts. Once a source ID is
			// mapped, later matching target ports are still logged but not added.
			foreach (Port fromStagePort in sourceStagePorts)
			{
				if (fromStagePort.Channel != null)
				{
					foreach (Port toStagePort in targetStagePorts)
					{
						if ((fromStagePort.Label != null && fromStagePort.Label == toStagePort.Label) ||
						    (fromStagePort.Name != null && fromStagePort.Name == toStagePort.Name))
						{
							log.DebugFormat("mapping {0} port id {1} to new port id {2}",
							                type, fromStagePort.ID, toStagePort.ID);
							if (!mappings.ContainsKey(fromStagePort.ID))
							{
								mappings.Add(fromStagePort.ID, toStagePort);
								// The loop breaks only after a new mapping is added. If the ID is
								// already mapped, the loop keeps scanning and logs every further
								// match.
								break;
							}
						}
					}
				}
			}
		}

		#endregion

		#region private Dataflow CopyChildDataflow(Dataflow fromDataflow)

		/// <summary>
		/// Copies a source Stage's child dataflow to that stage's target copy.
		/// The Stage's child dataflow is copied to the new stage's child dataflow.
		/// Only handles useful content of Dataflow, i.e. Nodes and Channels.
		/// </summary>
		/// <param name="fromDataflow"></param>
		/// <returns></returns>
		private Dataflow CopyChildDataflow(Dataflow fromDataflow)
		{
			if (fromDataflow == null)
				return null;
			
			Hashtable portMappings = new Hashtable();
			
			// All nodes are copied before any channel, so the shared table holds every port
			// mapping before CopyChannel looks up endpoints.
			Dataflow newDataflow = new Dataflow(fromDataflow);
			
			foreach (IDataflowNode node in fromDataflow.Structure.Nodes)
			{
				switch (node)
				{
					case Stage stage:
						Stage newStage = CopyStage(stage, portMappings);
						// Keeps the source stage ID in the copy's metadata, so identifiers stay
						// the same inside the copied child flow.
						newStage.StageMetadata.StageID = stage.ID;
						newDataflow.AddNode(newStage);
						break;
					case DataflowInterface dataflowInterface:
						DataflowInterface newDataflowInterface = CopyDataflowInterface(dataflowInterface, portMappings);
						// The interface copy is linked to the new dataflow, not the source.
						newDataflowInterface.DataflowInfo = new DataflowInfo(newDataflow);
						newDataflow.Structure.Add(newDataflowInterface);
						break;
				}
			}
			
			// Channels whose endpoints were not mapped are dropped from the copy.
			foreach (IDataflowChannel channel in fromDataflow.Structure.Channels)
			{
				Channel fromChannel = channel as Channel;
				Channel newChannel = CopyChannel(fromChannel, portMappings);
				// The channel is added from its endpoints, then the field renames and type changes
				// on newChannel are copied onto the added channel.
				if (newChannel != null)
				{
					Channel addedChannel = newDataflow.AddChannel(newChannel.FromPort, newChannel.ToPort) as Channel;
					if (addedChannel != null)
						CopyFieldChanges(newChannel, addedChannel);
				}
			}
			
			return newDataflow;
		}

		#endregion

		#region private DataflowInterface CopyDataflowInterface(DataflowInterface fromDataflowInterface, Hashtable portMappings)

		private DataflowInterface CopyDataflowInterface(DataflowInterface fromDataflowInterface, 
		                                                       Hashtable portMappings)
		{
			DataflowInterface newDataflowInterface = null;
			
			// Only Input and Output are handled. Any other interface type gives null, and the
			// caller would then fail on null.
			switch (fromDataflowInterface)
			{
				case Input input:
					newDataflowInterface = CopyInput(input);
					break;
				case Output output:
					newDataflowInterface = CopyOutput(output);
					break;
			}
			
			// now map the input/output ports to new ports.
			if (newDataflowInterface != null)
			{
				SetPortMappings(fromDataflowInterface.InputPorts, newDataflowInterface.InputPorts,
				                portMappings, "input");
				SetPortMappings(fromDataflowInterface.OutputPorts, newDataflowInterface.OutputPorts,
				                portMappings, "output");
			}
			
			return newDataflowInterface;
		}

		#endregion

		#region private DataflowInterface CopyInput(Input fromInput)

		private DataflowInterface CopyInput(Input fromInput)
		{
			DataflowInterface newInput = null;
			
			IDataflowPort[] outputPorts = fromInput.OutputPorts;
			
			// should only have one output port
			if (outputPorts != null && outputPorts.Length != 0)
			{
				// Only the first output port is copied. The port schema starts empty and is filled
				// through Fields and SchemaName.
				if (outputPorts[0] is Port intportout)
				{
					Schema portSchema = intportout.PortSchema;
					PortSpecification portSpecification = new PortSpecification
					                                      	{
					                                      		label = intportout.Label,
					                                      		name = intportout.Name,
					                                      		schema = new Schema()
					                                      	};
				    newInput = BuiltInNodeFactory.CreateInput( fromInput.ID, intportout.ID, portSpecification );

				    if (fromInput.Fields != null)
					{
						foreach (IField field in fromInput.Fields)
						{
							// Fields are added by reference, so the copy and the source share the
							// same IField objects.
							newInput.Fields.Add(field);
						}
						
						// must set after fields have been created.
						newInput.SchemaName = portSchema.name;
					}
			
					// A copy is returned only when the source has at least one concrete output
					// Port; otherwise this method returns null.
					newInput.Name = fromInput.Name;
				}
			}
			
			return newInput;
		}

		#endregion

		#region private DataflowInterface CopyOutput(Output fromOutput)

		private DataflowInterface CopyOutput(Output fromOutput)
		{
			DataflowInterface newOutput = null;
					
			IDataflowPort[] inputPorts = fromOutput.InputPorts;
			
			// should only have one input port
			if (inputPorts != null && inputPorts.Length != 0)
			{
				// Only the first input port is copied. The port schema starts empty and is filled
				// through Fields and SchemaName.
				if (inputPorts[0] is Port intportin)
				{
					Schema portSchema = intportin.PortSchema;
					PortSpecification portSpecification = new PortSpecification
					                                      	{
					                                      		label = intportin.Label,
					                                      		name = intportin.Name,
					                                      		schema = new Schema()
					                                      	};
				    newOutput = BuiltInNodeFactory.CreateOutput( fromOutput.ID, intportin.ID, portSpecification );

				    if (fromOutput.Fields != null)
					{
						foreach (IField field in fromOutput.Fields)
						{
							// Fields are added by reference, so the copy and the source share the
							// same IField objects.
							newOutput.Fields.Add(field);
						}
						
						// must set after fields have been created.
						newOutput.SchemaName = portSchema.name;
					}
			
					// A copy is returned only when the source has at least one concrete input
					// Port; otherwise this method returns null.
					newOutput.Name = fromOutput.Name;
				}
			}
			
			return newOutput;
		}

		#endregion

    }
}

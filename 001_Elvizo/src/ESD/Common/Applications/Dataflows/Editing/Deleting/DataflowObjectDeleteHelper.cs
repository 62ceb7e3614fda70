using System;
using System.Collections;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

using Northwoods.Go;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting
{
	/// <summary>	
	/// Handles the requirements for removing a dataflow object from the canvas
	/// and the object model, fires the required events to notify other listeners
	/// that the object has been deleted, and how it needs to manage its resources
	/// </summary>
	public class DataflowObjectDeleteHelper
	{
		private IEventMediator eventMediator;
		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public ModelManager ModelManager 
		{
			get;
			set;
		}

		public ViewManager ViewManager
		{
			get;
			set;
		}

		public PainterManager PainterManager
		{
			get;
			set;
		}

		/// <summary>
		/// Events are dropped silently when no mediator has been set, so deletion still works
		/// without listeners.
		/// </summary>
		private void FireEvent(Elvizo.ESD.ApplicationShell.Events.Framework.IApplicationEvent applicationEvent)
		{
			// fire the event
			if (eventMediator != null)
			{
				eventMediator.FireEvent(applicationEvent);
			}
		}

		/// <summary>
		/// This fires an event which notifies others (dockable tools) that 
		/// a object has been deleted
		/// </summary>
		public void FireDeleteObjectEvent(ICanvasObject canvasObject)
		{
			// A null object would give listeners an event with nothing to take down, so it is
			// refused here.
			if (canvasObject == null)
			{
				throw new ArgumentNullException("canvasObject");
			}

			FireEvent(new DeleteObjectEvent(canvasObject));
		}

		/// <summary>
		/// Processes a set of canvas objects to calls the delete method for the contained
		/// model object
		/// </summary>
		/// <param name="nodes">collection of canvas objects</param>
		public void Delete(ArrayList nodes, DataflowController controller)
		{
			// A null or empty list is a no-op; other items than nodes and reports are skipped.
			if ( nodes != null && nodes.Count > 0 )
			{
				foreach (Object o in nodes)
				{
                    // A report is also a node, so it is tested first.
                    if (o is Report)
                    {
                        Report report = o as Report;
                        Delete(report, controller);
                    }
					else if (o is IDataflowNode)
					{
                        IDataflowNode node = o as IDataflowNode;
						// Channels on both sides are deleted before the node, while the node's
						// ports still lead to them.
						DeleteChannels(node.InputPorts, controller);
						DeleteChannels(node.OutputPorts, controller);
                        Delete(node, controller);
					}
				}
			}
		}

        private void DeleteChannels(IDataflowPort[] ports, DataflowController controller)
        {
            foreach(IDataflowPort port in ports)
            {
                IDataflowChannel channel = port.Channel;   
                if(channel != null)
                {
                    Delete(channel, controller);
                }

                // A subgraph port may also hold a channel inside the subgraph, which has to be
                // removed as well or it would be left in the child structure.
                DataflowSubGraphPort sgPort = port as DataflowSubGraphPort;
                if (sgPort != null)
                {
                    IDataflowChannel internalChannel = sgPort.InternalChannel;
                    if (internalChannel != null)
                    {
                        Delete(internalChannel, controller);
                    }
                }
            }
        }
		
		/// <summary>
		/// Removes a model object for a dataflow channel object from its appropriate
		/// structure for subgraph or dataflow, removes the associated canvas object,
		/// removes the model from the model manager, and fires the event indicating
		/// that the canvas object has been deleted.
		/// </summary>
		/// <param name="dataflowChannel">the channel model object to delete</param>
		public void Delete(IDataflowChannel dataflowChannel, DataflowController controller)
		{
			// find its canvas object associated
			CanvasLink associatedCanvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as CanvasLink;

            if (associatedCanvasObject != null)
            {
                // Inspection points on the link are cleared first, while the canvas link is still
                // associated.
                DeleteInspectionPoints(associatedCanvasObject, controller);

            }
			
			// take it out of the structure
			if (controller.Dataflow.Structure.Contains(dataflowChannel))
			{
				controller.Dataflow.Structure.Remove(dataflowChannel);
			}
			else
			{
				// A channel that is not in the top-level structure is looked for in the child
				// structure of the subgraph stage that holds its canvas link.
				if (associatedCanvasObject != null)
				{
					GoGroup group = associatedCanvasObject.Parent;
					if (group != null)
					{
                        if (group is CanvasSubGraph)
						{
							// remove the subflow object model from the dataflow structure
							Stage stage = controller.ModelViewAssociation.GetAssociatedModelObject(group as ICanvasObject) as Stage;
							if (stage != null)
							{
								DataflowStructure structure = stage.ChildDataflow.Structure;
								if(structure.Contains(dataflowChannel))
								{
									structure.Remove(dataflowChannel);
								}
							}
						}
					}
				}
			}
			
			//Remove the association between the canvas group and the model object
            if(associatedCanvasObject != null)
            {
                // The association is removed only after the structure lookup, because that lookup
                // uses the canvas parent to find the owning stage.
                controller.ModelViewAssociation.RemoveAssociation(associatedCanvasObject, dataflowChannel);
            }
			
			// get all the things we can dispose of
			IViewable channelModelView = dataflowChannel as IViewable;
			if(channelModelView != null)
			{
				// Channels pass no painter, so only the view and the model are freed.
				RemoveFromCaches(channelModelView.View, null, channelModelView.Model);

			}
			
			//Fire event to take down the link object
            if (associatedCanvasObject != null && controller.Canvas.Contains(associatedCanvasObject))
            {
                FireDeleteObjectEvent(associatedCanvasObject);
            }

			// Field results may depend on the removed channel, so the cache is cleared on every
			// call.
			controller.ClearFieldCache();
		}
		
		private void DeleteInspectionPoints( ICanvasLink canvasLink, DataflowController controller )
		{
			DataflowInspectionController inspectionController = controller.DataflowInspectionController;
			if ( inspectionController != null )
			{
				inspectionController.OnInspectionPointDeleted( canvasLink );
			}
		}
		
		

		/// <summary>
		/// Removes a model object for a dataflow node from its appropriate structure for subgraph
		/// or dataflow, removes the associated canvas object, removes the model
		/// from the model manager, and fires the event indicating that the canvas
		/// object has been deleted.
		/// </summary>
		/// <param name="node">the model object to delete</param>
		public void Delete(IDataflowNode node, DataflowController controller)
		{
			// find its canvas object associated
			ICanvasNode canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(node) as ICanvasNode;
			
			// take it out of the structure
			if (controller.Dataflow.Structure.Contains(node))
			{
                Stage stageNode = node as Stage;
				bool deletingChildFlow = false;
                // A stage with a child flow that is not embedded has its child nodes deleted
                // first. The list is copied because the recursion removes items from the structure
                // being walked.
                if (stageNode != null && stageNode.ChildDataflow != null)
				{
                    if (!stageNode.IsEmbeddedFlow)
                    {
                        // Recursive delete children nodes
                        Delete(new ArrayList(stageNode.ChildDataflow.Structure.Nodes), controller);
                    }
                    else
                    {
                        // An embedded flow's nodes are left alone here; it is announced as removed
                        // only after the stage leaves the structure.
                        deletingChildFlow = true;
                    }
				}

                // Fire a message if we are deleting an embedded flow

                DataflowInterface dataflowInterface = node as DataflowInterface;
                if (dataflowInterface != null)
                {
                    // This is fired before the node is removed, so listeners still see it in the
                    // dataflow.
                    FireEvent(new EmbeddedFlowBuiltInRemovedEvent(dataflowInterface, controller.Canvas.ID, controller.Dataflow.Metadata.ID, controller.Parentflow));
                }
                controller.Dataflow.Structure.Remove(node);
                if (deletingChildFlow)
                {
                    FireEvent(new RemoveEmbeddedFlowEvent(stageNode, controller.Canvas.ID));
                }
			}            
			else
			{
				// A node outside the top-level structure is removed from the child structure of
				// the subgraph stage that holds it on the canvas.
				if (canvasNode != null && (canvasNode is CanvasNode) )
				{
					GoGroup group = (canvasNode as CanvasNode).Parent;
					if(group != null)
					{
                        if (group is CanvasSubGraph)
						{
							// remove the subflow object model from the dataflow structure
							Stage stage = controller.ModelViewAssociation.GetAssociatedModelObject(group as ICanvasObject) as Stage;
							if (stage != null)
							{
								DataflowStructure structure = stage.ChildDataflow.Structure;
								if(structure.Contains(node))
								{
									structure.Remove(node);
								}
							}
						}
					}
				}
			}
            // No node-deleted notice is sent while the controller is being disposed.
            if (!controller.IsDisposing)
            {
                controller.FireDocumentNodeDeletedEvent(node as AbstractDataflowNode);
            }

			//Remove the association between the canvas group and the model object
            if (canvasNode != null)
            {
                controller.ModelViewAssociation.RemoveAssociation(canvasNode, node);
            }

			// get all the things we can dispose of
			AbstractDataflowNode abstractNode = node as AbstractDataflowNode;
			if(abstractNode != null)
			{
				RemoveFromCaches(abstractNode.View, abstractNode.StagePainter, abstractNode.Model);
				// The stage's tablespace is released with the other resources; a non-stage passes
				// null and nothing happens.
				ClearStageTablespaceId(node as Stage, controller);
                controller.RemoveStageLabel(abstractNode);

			}
			
			//Fire event to take down the node object
            if (canvasNode != null && controller.Canvas.Contains(canvasNode))
            {
                FireDeleteObjectEvent(canvasNode);
            }
			controller.ClearFieldCache();
		}
		
		/// <summary>
		/// Removes a model object for a dataflow report from its appropriate structure for subgraph
		/// or dataflow, removes the associated canvas object, removes the model
		/// from the model manager, and fires the event indicating that the canvas
		/// object has been deleted.
		/// </summary>
		/// <param name="node">the model object to delete</param>
		public void Delete(Report node, DataflowController controller)
		{
            // Every stage that shares the report's tablespace is unlinked from the report. The
            // returned flag is false only when that left the tablespace with no reports; the flag
            // must be true for the stage painter to drop its report mark.
            foreach(IDataflowNode abstractDataflowNode in controller.Dataflow.Structure.Nodes)
            {
                Stage stageNode = abstractDataflowNode as Stage;
                ReportModel reportModel = node.Model as ReportModel;
                if(stageNode != null && stageNode.TablespaceId != null
                    && reportModel != null && stageNode.TablespaceId == reportModel.TablespaceId)
                {
                    bool tableSpaceRemoved = ClearReportTablespaceId(node, stageNode, controller);
                    if(!tableSpaceRemoved)
                    {
                        StatusPainter statusPainter = stageNode.StagePainter as StatusPainter;
                        if (statusPainter != null)
                        {
                            statusPainter.Report = false;
                            FireEvent(new StagePainterChangedEvent(stageNode));
                        }
                    }
                }
            }

			// find its canvas object associated
			ICanvasNode canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(node) as ICanvasNode;
			// take it out of the structure
			controller.Dataflow.Reports.Remove(node);
            if (!controller.IsDisposing)
            {
                controller.FireDocumentNodeDeletedEvent(node);
            }
            // Unlike nodes and channels, a report assumes its canvas object exists, and the
            // association and canvas check are done without a null guard.
            controller.ModelViewAssociation.RemoveAssociation(canvasNode, node);
            controller.RemoveReportLabel(node);
			RemoveFromCaches(node.View, node.ReportPainter, node.Model);

            if (controller.Canvas.Contains(canvasNode))
            {
                FireDeleteObjectEvent(canvasNode);
            }
		}


        /// <summary>
        /// Remove the tableSpace if the StageNode only connect to the report  
        /// </summary>
        /// <param name="node">the report model object to delete</param>
        /// <param name="stageNode">stage holding the tablespace Id</param>
        /// <param name="controller">DataflowController object</param>
        private bool ClearReportTablespaceId(Report node, Stage stageNode, DataflowController controller)
        {
            // Returns false once the tablespace has no reports and the stage has been detached;
            // true otherwise, including when no tablespace is found.
            bool tableSpaceRemoved = true;
            TableSpace tableSpace = controller.Dataflow.ReportTableSpaceDictionary[stageNode.TablespaceId] as TableSpace;
            if (tableSpace != null)
            {
                ReportModel reportModel = node.Model as ReportModel;
                if (reportModel != null)
                {
                    tableSpace.RemoveReport(reportModel);
                    reportModel.TablespaceId = null;
                    // The stage stays linked until its last report is gone.
                    if (!tableSpace.HasReport())
                    {
                        stageNode.TablespaceId = null;
                        tableSpace.RemoveStage(stageNode);
                        tableSpaceRemoved = false;
                    }

                    // The dictionary entry is dropped only when the tablespace holds neither
                    // reports nor stages.
                    if (!tableSpace.HasReport() && !tableSpace.HasStage() && tableSpace.TablespaceId != null)
                    {
                        controller.Dataflow.ReportTableSpaceDictionary.Remove(tableSpace.TablespaceId);
                    }
                }
            }

            return tableSpaceRemoved;
        }
			
       
        /// <summary>
        /// remove the tableSpace which only connect to the stageNode  
        /// </summary>
        /// <param name="stageNode">stage holding the tablespace Id</param>
        /// <param name="controller">DataflowController object</param>
        private void ClearStageTablespaceId(Stage stageNode, DataflowController controller)
        {
            if (stageNode != null && stageNode.TablespaceId != null)
            {
                TableSpace tableSpace = controller.Dataflow.ReportTableSpaceDictionary[stageNode.TablespaceId] as TableSpace;
                if (tableSpace != null)
                {
                    tableSpace.RemoveStage(stageNode);
                    // When the last stage leaves, any remaining reports are cut loose from the
                    // tablespace and its entry is dropped.
                    if (!tableSpace.HasStage())
                    {
                        if (tableSpace.HasReport())
                        {
                            foreach (ReportModel model in tableSpace.Reports)
                            {
                                model.TablespaceId = null;
                            }
                        }
                        if (stageNode.TablespaceId != null)
                        {
                            controller.Dataflow.ReportTableSpaceDictionary.Remove(stageNode.TablespaceId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each part is shut down before it leaves its manager; null parts are skipped, so channels
        /// can pass a null painter.
        /// </summary>
        private void RemoveFromCaches(IView view, IPainter painter, IModel model)
        {
            if (view != null)
            {
                DisposeObject(view);
                ViewManager.Remove(view);
            }
            if (painter != null)
            {
                painter.Shutdown();
                PainterManager.Remove(painter);
            }
            if (model != null)
            {
                model.Shutdown();
                ModelManager.Remove(model);
            }
        }

        private void DisposeObject(object objectToDispose)
        {
            IDisposable disposableObject = objectToDispose as IDisposable;
            if (disposableObject != null)
            {
                disposableObject.Dispose();
            }
        }
	}
}

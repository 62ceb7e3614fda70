using System;
using Spring.Context;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening
{
    /// <summary>
    /// Helper class for opening a dataflow.
    /// </summary>
    public class DataflowOpenHelper : IApplicationContextAware
    {
        /// <summary>
        /// Resolved at runtime for the "NewCanvas" and "NewModelViewAssociation" objects, so each
        /// opened flow gets its own canvas and association.
        /// </summary>
        private IApplicationContext applicationContext;
        private DataflowConverter converter;
        private ViewSerializer serializer;
        private EditingContextFactory contextFactory;
        private DataflowControllerFactory controllerFactory;

        private IEventMediator EventMediator { get; set; }

        /// <summary>
        /// Describes the dataflow permission that HasWritePermission checks; it is built once in
        /// the constructor and never replaced.
        /// </summary>
        private Permission Permission;
        private static readonly ILog log = LogManager.GetLogger( typeof( DataflowOpenHelper ) );

        /// <summary>
        /// Gets or sets the application context.
        /// </summary>
        /// <value>The application context.</value>
        public IApplicationContext ApplicationContext
        {
            get
            {
                return applicationContext;
            }
            set
            {
                applicationContext = value;
            }
        }

        /// <summary>
        /// Initializes an instance of <see cref="DataflowOpenHelper" />.
        /// </summary>
        /// <param name="dataflowConverter">The dataflow converter.</param>
        /// <param name="viewSerializer">The view serializer.</param>
        /// <param name="editingContextFactory">The editing context factory.</param>
        /// <param name="dataflowControllerFactory">The dataflow controller factory.</param>
        public DataflowOpenHelper( DataflowConverter dataflowConverter,
                                   ViewSerializer viewSerializer,
                                   EditingContextFactory editingContextFactory,
                                   DataflowControllerFactory dataflowControllerFactory )
        {
            if( dataflowConverter == null )
            {
                throw new ArgumentNullException( "dataflowConverter" );
            }
            if( viewSerializer == null )
            {
                throw new ArgumentNullException( "viewSerializer" );
            }
            if( editingContextFactory == null )
            {
                throw new ArgumentNullException( "editingContextFactory" );
            }
            if( dataflowControllerFactory == null )
            {
                throw new ArgumentNullException( "dataflowControllerFactory" );
            }
            converter = dataflowConverter;
            serializer = viewSerializer;
            contextFactory = editingContextFactory;
            controllerFactory = dataflowControllerFactory;
            // Taken from the context factory so this helper and the contexts it creates share one
            // event mediator.
            EventMediator = contextFactory.EventMediator;
            // Execute is off while read, write, create and delete are on, so this descriptor never
            // grants execution.
            Permission = 
                new Permission
                {
                    Group = "Platform",
                    DisplayName = "Dataflow",
                    CanRead = true,
                    CanWrite = true,
                    CanCreate = true,
                    CanDelete = true,
                    CanExecute = false,
                    Read = true,
                    Write = true,
                    Create = true,
                    Delete = true,
                    Execute = false,
                };
        }

        /// <summary>
        /// Opens a dataflow.
        /// </summary>
        /// <param name="dataflowID">The Id of the dataflow to open.</param>
        /// <param name="retriever">The <see cref="IDataflowDefinitionRetriever" /> to use in order to get the definition.</param>
        /// <returns>An object representing the new editing context.</returns>
        public DataflowEditingContext OpenDataflow( string dataflowID,
                                                    IDataflowDefinitionRetriever retriever )
        {
            log.Debug( string.Format("OpenDataflow - id: {0}", dataflowID) );

            // An empty id is rejected like a null one, because the server lookup and the ACL
            // checks both need a real id.
            if( String.IsNullOrEmpty( dataflowID ) )
            {
                throw new ArgumentNullException( "dataflowID" );
            }
            if( retriever == null )
            {
                throw new ArgumentNullException( "retriever" );
            }

            // Check if the user has "write" permission to the dataflow
            var checkOut = HasWritePermission( dataflowID ) || 
                           HasPermission( dataflowID, "Platform.DataflowExpose", 2 );

            // Need to get the name if user has write permission to the dataflow
            var dataflowDef = retriever.Get( dataflowID, checkOut );

            // Use the "checkedOut" value of the retrieved dataflow.
            if( dataflowDef != null )
            {
                // The server's answer wins over the local permission check. If the flow could not
                // be checked out, it opens with ModifyAccess even when the user has write rights.
                checkOut = dataflowDef.CheckedOut;
            }
            else
            {
                log.Error( string.Format( "No dataflow definition found for id: {0}", dataflowID ) );
                return null;
            }

            log.Debug("Dataflow retrieved from server");

            // A checked-out flow gets FullAccess. Anything else gets ModifyAccess, which still
            // allows local edits but is not the checked-out owner's access.
            IFlowAccessMode accessMode;
            if(checkOut)
            {
                accessMode = new FullAccess();
            }
            else
            {
                accessMode = new ModifyAccess();
            }

            return OpenDataflow( dataflowDef, accessMode );
        }

        /// <summary>
        /// Opens a dataflow from the dataflowDefinition.
        /// </summary>
        /// <param name="dataflowDef">The dataflow definition to open.</param>
        /// <param name="accessMode">The access mode for the dataflow.</param>
        /// <returns>An object representing the new editing context.</returns>
        public DataflowEditingContext OpenDataflow( DataflowDefinition dataflowDef,
                                                    IFlowAccessMode accessMode )
        {
            // Order matters. The controller must exist and have its access mode before the view
            // data is deserialized onto its canvas.
            var dataflow = converter.Convert( dataflowDef );
            var controller = GetDataflowController( dataflow );
            controller.AccessMode = accessMode;
            // Stored apart from the access mode so embedded sub-flows opened later can inherit the
            // parent's check-out state.
            controller.IsCheckOut = dataflowDef.CheckedOut;
            var viewData = GetViewDataString( dataflowDef );
            // Kept on the model too, so the layout text travels with the dataflow and not only
            // with the canvas.
            dataflow.ViewData = viewData;

            log.Debug(string.Format("View data - {0}", viewData));

            // Deserializing view data.
            serializer.Deserialize( viewData, controller );

            log.Debug("View data deserialized");

            // Create the editing context.
            return contextFactory.CreateEditingContext( controller, false );
        }

        /// <summary>
        /// Opens a dataflow from the dataflowDefinition
        /// by regenerating all GUIDs for stages.
        /// </summary>
        /// <param name="dataflowDef">The dataflow definition to open.</param>
        /// <returns>An object representing the new editing context.</returns>
        public DataflowEditingContext OpenDataflowFromTemplate( DataflowDefinition dataflowDef )
        {
            // Unlike OpenDataflow, a template copy ignores the server check-out and always opens
            // with FullAccess.
            var dataflow = converter.Convert( dataflowDef );
            // A fresh copy starts unexposed, whatever the template's setting.
            dataflow.Metadata.Exposed = false;

            var controller = GetDataflowController( dataflow );
            controller.AccessMode = new FullAccess();
            var viewData = GetViewDataString( dataflowDef );
            dataflow.ViewData = viewData;

            // Deserializing view data.
            serializer.Deserialize( viewData, controller );

            // Regenerate all stage IDs.
            dataflow.RegenerateAllIDs();

            // Create the editing context.
            var context = contextFactory.CreateEditingContext(controller, true);
            // The copy takes the ID of the new editor container. It is set after
            // CreateEditingContext, since that call creates the FlowID; passing true marks the
            // context as a new flow.
            dataflow.Metadata.ID = context.UIContainer.FlowID;
            return context;
        }

        /// <summary>
        /// Opens a dataflow for an embedded flow.
        /// </summary>
        /// <param name="editingContext">The embedded flow's editing context.</param>
        /// <param name="stage">The embedded flow's stage.</param>
        public void OpenEmbeddedFlow( IEditingContext editingContext,
                                      Stage stage )
        {
            // A null stage is ignored, so callers can pass a stage selection that may be empty.
            if( stage != null )
            {
                OpenEmbeddedFlow( editingContext, stage.ChildDataflow, stage.ChildViewData );
            }
        }

        /// <summary>
        /// Opens a dataflow for an embedded flow.
        /// </summary>
        /// <param name="editingContext">The embedded flow's editing context.</param>
        /// <param name="dataflow">The embedded flow dataflow.</param>
        /// <param name="viewData">The view data for the embedded flow dataflow.</param>
        public void OpenEmbeddedFlow( IEditingContext editingContext,
                                      Dataflow dataflow,
                                      string viewData)
        {
            var context = editingContext as DataflowEditingContext;

            // Does nothing unless the context is a DataflowEditingContext and there is a child
            // dataflow to show.
            if( context != null && dataflow != null )
            {
                var controller = GetDataflowController(dataflow);
                // The sub-flow inherits the access mode of the flow currently in the context, so
                // it can never be more writable than its parent.
                controller.AccessMode = editingContext.FlowController.AccessMode;

                // Deserializing view data.
                serializer.Deserialize( viewData, controller );
                // Always points at the outermost flow. Opening a sub-flow inside another sub-flow
                // keeps the existing Parentflow instead of chaining to the middle flow.
                controller.Parentflow = context.DataflowController.Parentflow ?? context.DataflowController.Dataflow;
                controller.IsCheckOut = context.DataflowController.IsCheckOut;
                // Cleared so the sub-flow does not reuse the parent's inspection controller.
                controller.DataflowInspectionController = null;

                // Register the controller to the context.
                context.DataflowController = controller;
                context.UIContainer.CanvasControl = controller.Canvas;

                var state = context.ContextState as DataflowEditingContextState;
                if(state != null)
                {
                    state.DataflowController = controller;
                }
            }
        }

        private DataflowController GetDataflowController( Dataflow dataflow )
        {
            // Get the canvas control.
            var canvas = applicationContext.GetObject( "NewCanvas" ) as CanvasControl;

            // Get the view model association.
            var viewModelAssociation =
                applicationContext.GetObject( "NewModelViewAssociation" ) as ModelViewAssociation;

            // Create the controller.
            return controllerFactory.CreateDataflowController( dataflow, canvas, viewModelAssociation );
        }

        private string GetViewDataString( DataflowDefinition dataflowDef )
        {
            log.Debug( "Finding view data..." );

            // If the definition has no properties, or has no "ViewData" property, the result is an
            // empty string rather than null. That empty string is still passed to Deserialize.
            var viewData = string.Empty;

            // Find the view data.
            if( dataflowDef.properties != null )
            {
                var property = dataflowDef.properties.Find( "ViewData" );

                if( property != null )
                {
                    // Trimmed so whitespace around the serialized layout does not reach the view
                    // serializer.
                    viewData = property.Value.Trim();
                }
                else
                {
                    log.Error( "Could not find view data in this dataflow!" );
                }
            }

            return viewData;
        }

        /// <summary>
        /// "permission" is the numeric level passed to the ACL service; both callers in this class
        /// pass 2 when checking for write.
        /// </summary>
        private bool HasPermission(string id, string type, int permission)
        {
            return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
        }

        /// <summary>
        /// Does the user have write permission on the given dataflow
        /// </summary>
        /// <param name="id">the Id of the dataflow</param>
        /// <returns>if the user has write permission</returns>
        public virtual bool HasWritePermission(string id)
        {
            // Virtual so a subclass can replace the write check, for example to change how
            // OpenDataflow decides whether to check out.
            return Permission != null ?
                HasPermission(id, Permission.Name, 2) : false;
        }
    }
}

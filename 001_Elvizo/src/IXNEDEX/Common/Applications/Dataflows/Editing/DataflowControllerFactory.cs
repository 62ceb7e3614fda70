/*
 * Builds editing controllers for dataflows and process flows, taking their collaborators from a
 * Spring application context by object name and adding the operators and event mediator set on
 * this factory. Each Create method either fetches a new model, canvas and model-view association
 * from the context or takes ones the caller supplies, constructs the controller, then runs the
 * matching initializer. The context must be assigned before any Create call, because every lookup
 * goes through GetObject. A name missing from the context yields null and a debug log entry rather
 * than an exception, so controllers can end up with null collaborators.
 */
using Spring.Context;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Inspection;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;
using Common.Applications.Analysis.Interfaces;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	public class DataflowControllerFactory : IApplicationContextAware
    {
        #region Private Vars

        /// <summary>
        /// Assigned through ApplicationContext. GetObject dereferences it without a null check, so
        /// it must be set before any Create method runs.
        /// </summary>
        private IApplicationContext applicationContext = null;
		private IEventMediator eventMediator = null;
		/// <summary>
		/// The same array reference is handed to every dataflow controller this factory creates, so
		/// those controllers share one array.
		/// </summary>
		private IDataflowOperator[] dataflowOperators = null;
		private IProcessFlowOperator[] processFlowOperators = null;

		private static readonly ILog log = LogManager.GetLogger(typeof(DataflowControllerFactory));

        #endregion
        #region Accessors

        public IApplicationContext ApplicationContext 
        {
            get
            {
                return this.applicationContext;
            }
            set
            {
                this.applicationContext = value;
            }
        }

        public IEventMediator EventMediator
        {
            get 
            {
                return this.eventMediator;
            }
            set
            {
                this.eventMediator = value;
            }
        }

		public IDataflowOperator[] DataflowOperators
		{
			get 
			{
				return this.dataflowOperators;
			}
			set
			{
				this.dataflowOperators = value;
			}
		}

		public IProcessFlowOperator[] ProcessFlowOperators
		{
			get 
			{
				return this.processFlowOperators;
			}
			set
			{
				this.processFlowOperators = value;
			}
		}

        #endregion
        #region Dataflow Controller 

        public DataflowController CreateDataflowController()
        {            
            // The `as` casts turn both a missing definition and an object of the wrong type into
            // null, and that null is passed to the constructor unchanged.
            Dataflow dataflow = this.GetObject("NewDataflow") as Dataflow;

            CanvasControl canvas = this.GetObject("NewCanvas") as CanvasControl;

            ModelViewAssociation modelViewAssociation = 
                this.GetObject("NewModelViewAssociation") as ModelViewAssociation;            

            DataflowController dataflowController = new DataflowController(dataflow, canvas, modelViewAssociation);
            this.InitializeController(dataflowController);

            return dataflowController;
        }

        public DataflowController CreateDataflowController(Dataflow dataflow, CanvasControl canvas,
			ModelViewAssociation association)
        {
            DataflowController dataflowController = new DataflowController(dataflow, canvas, association);
            this.InitializeController(dataflowController);

            return dataflowController;
        }

        /// <summary>
        /// Reads Canvas, ModelViewAssociation and Dataflow back from the controller, so it must run
        /// after construction. The one NamingManager fetched here is given to both the controller
        /// and the inspection manager.
        /// </summary>
        private void InitializeController(DataflowController controller)
        {
			controller.DataflowOperators = this.dataflowOperators;
            controller.EventMediator = this.eventMediator;

            NamingManager namingManager = this.GetObject("NamingManager") as NamingManager;
            controller.NamingManager = namingManager;

            controller.AnalysisToolController = 
                this.GetObject("NewAnalysisToolController") as IAnalysisToolController;

            controller.DeleteHelper =
                this.GetObject("DataflowObjectDeleteHelper") as DataflowObjectDeleteHelper;

            InspectionManager inspectionManager = this.GetObject("NewInspectionManager") as InspectionManager;
            // The inspection manager is only configured when the context defines it. The
            // inspection controller below is still wired either way.
            if (inspectionManager != null)
            {
                inspectionManager.Canvas = controller.Canvas;
                inspectionManager.NamingManager = namingManager;
                inspectionManager.ModelViewAssociation = controller.ModelViewAssociation;
            }

            DataflowInspectionController inspectionController = 
                this.GetObject("DataflowInspectionController") as DataflowInspectionController;
            if (inspectionController != null)
            {
                // Receives null when "NewInspectionManager" is not defined, while the other
                // properties are still set.
                inspectionController.InspectionManager = inspectionManager;
                inspectionController.Dataflow = controller.Dataflow;
                inspectionController.ModelViewAssociation = controller.ModelViewAssociation;
            }
            // Assigned even when null, so the controller has no inspection controller if
            // "DataflowInspectionController" is not defined.
            controller.DataflowInspectionController = inspectionController;
        }

        #endregion
        #region Process Flow Controller

        /// <summary>
        /// Uses "NewProcessCanvas" rather than "NewCanvas" but the same "NewModelViewAssociation"
        /// name as the dataflow path.
        /// </summary>
        public ProcessFlowController CreateProcessFlowController()
        {            
            Elvizo.ESD.ProcessFlows.ProcessFlow processFlow = this.GetObject("NewProcessFlow") as Elvizo.ESD.ProcessFlows.ProcessFlow;

            CanvasControl canvas = this.GetObject("NewProcessCanvas") as CanvasControl;

            ModelViewAssociation modelViewAssociation = 
                this.GetObject("NewModelViewAssociation") as ModelViewAssociation;            

            ProcessFlowController processFlowController = new ProcessFlowController(processFlow, canvas, modelViewAssociation);
            this.InitializeProcessFlowController(processFlowController);

            return processFlowController;
        }

        public ProcessFlowController CreateProcessFlowController(Elvizo.ESD.ProcessFlows.ProcessFlow processFlow, CanvasControl canvas,
			ModelViewAssociation association)
        {
            ProcessFlowController processFlowController = new ProcessFlowController(processFlow, canvas, association);
            this.InitializeProcessFlowController(processFlowController);

            return processFlowController;
        }

		/// <summary>
		/// Unlike the dataflow initializer, this wires no inspection manager. The controller gets
		/// an InspectionViewController straight from the context, and process flow operators
		/// replace dataflow operators.
		/// </summary>
		private void InitializeProcessFlowController(ProcessFlowController controller)
        {
            controller.ProcessFlowOperators = this.processFlowOperators;
            controller.EventMediator = this.eventMediator;

            NamingManager namingManager = this.GetObject("NamingManager") as NamingManager;
            controller.NamingManager = namingManager;

            controller.InspectionViewController = this.GetObject("InspectionViewController") 
                as InspectionViewController;

            controller.DeleteHelper =
                this.GetObject("ProcessFlowObjectDeleteHelper") as ProcessFlowObjectDeleteHelper;
        }

        #endregion

        /// <summary>
        /// Checks ContainsObject before GetObject, so an unknown name is logged at debug level and
        /// returns null instead of throwing. Every caller casts with `as` and must tolerate null.
        /// Whether a fresh or a shared instance comes back depends on how the object is defined in
        /// the context.
        /// </summary>
        private object GetObject(string name)
        {
            object result = null;

            if (this.applicationContext.ContainsObject(name))
            {           
                result = this.applicationContext.GetObject(name);
            }
            else
            {
                log.DebugFormat("Could not find spring object definition for '{0}'", name);
            }
            
            return result;
        }
    }
}

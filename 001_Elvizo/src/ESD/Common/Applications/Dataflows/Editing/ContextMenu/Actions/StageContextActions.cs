using Elvizo.ESD.Common.Applications.Dataflows.Inspection.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    /// <summary>
    /// Context menu actions for a stage
    /// </summary>
    public class StageContextActions
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (StageContextActions));
        private IEventMediator eventMediator;
        private Stage stage;

        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator.
        /// </value>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>
        /// The controller.
        /// </value>
        public DataflowController Controller { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newStage">A new stage</param>
        public StageContextActions(Stage newStage)
        {
            if (newStage == null)
            {
                throw new System.ArgumentNullException(Resources.NewStageNullException);
            }

            stage = newStage;
        }

        /// <summary>
        /// Called when a reusable stage is created
        /// </summary>
        public void OnReusableStage()
        {
            log.Debug(@"OnReusableStage");
            
            if (eventMediator != null)
            {
                // Controller must be set whenever a mediator is present, since Canvas.ID is read
                // from it here.
                eventMediator.FireEvent(new NewReusableStageEvent(stage, this.Controller.Canvas.ID));

                var updateDocumentTreeEvent = new UpdateDocumentTreeEvent(Controller);
                eventMediator.FireEvent(updateDocumentTreeEvent);
            }
        }

        /// <summary>
        /// Called whena stage's subflow is to be opened
        /// </summary>
        public void OnOpenSubflow()
        {
            log.Debug(@"OnOpenSubflow");
            
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new OpenDataflowEvent(stage.StageMetadata.StageInfo.Descriptor.dataflow));
            }
        }

        /// <summary>
        /// Called when a stage's subflow is to be inspected
        /// </summary>
        public void OnInspectSubflow()
        {
            log.Debug(@"OnInspectSubflow");

            if (eventMediator != null)
            {
                ShowInspectionResultsEvent showInspectEvent = new ShowInspectionResultsEvent(stage.StageMetadata.StageInfo.Descriptor.dataflow);
                eventMediator.FireEvent(showInspectEvent);
            }
        }

        /// <summary>
        /// Called when a stage's subflow is to be refreshed
        /// </summary>
        public void OnRefreshSubflow()
        {
            log.Debug(@"OnRefreshSubflow");

            if (eventMediator != null)
            {
                eventMediator.FireEvent(new RefreshSubflowEvent(stage));
            }
        }

        /// <summary>
        /// Called when iterator stage is to be created
        /// </summary>
        public void OnCreateIterator()
        {
            log.Debug(@"OnCreateIterator");

            if (eventMediator != null)
            {
                eventMediator.FireEvent(new IteratorCreateEvent(stage));
            }
        }

        /// <summary>
        /// Called when a stage's embedded flow is to be opened
        /// </summary>
        public void OnOpenEmbeddedflow()
        {
            log.Debug(@"OnOpenEmbeddedflow");
            if (eventMediator != null)
            {
                // Embedded flows are always identified by the root flow's ID, so a controller with
                // a Parentflow uses the parent's metadata.
                Dataflow rootFlow = this.Controller.Parentflow == null ? this.Controller.Dataflow : this.Controller.Parentflow;
                eventMediator.FireEvent(new GetEmbeddedFlowEvent(stage, rootFlow.Metadata.ID));
            }
        }

        /// <summary>
        /// Called when a stage's embedded flow is to be ungrouped
        /// </summary>
        public void OnUngroupEmbeddedflow()
        {
            log.Debug(@"OnUngroupEmbeddedflow");
            if (eventMediator != null)
            {
                Dataflow rootFlow = this.Controller.Parentflow == null ? this.Controller.Dataflow : this.Controller.Parentflow;

                // The controller is passed along with the event so its handler can work on the
                // canvas the ungroup was started from.
                eventMediator.FireEvent(new UngroupEmbeddedFlowEvent(stage, rootFlow.Metadata.ID, Controller));
            }
        }

    }
}

/*
 * Turns an embedded-flow stage into a saved, reusable subflow and swaps the stage on the parent
 * canvas for a reference to it. Convert drives the steps. CreateSubflow rebuilds the stage's child
 * dataflow under its own controller, restores its layout, wraps it in an editing context marked as
 * a new subflow, and has an ID assigned. The context is saved through DataflowSaveHelper.
 * ReusableStageConverter then moves event wiring to the new controller and replaces the stage. The
 * save must succeed before the stage is replaced, and a rollback is attempted only for failures
 * that happen after the save.
 */
using System;
using System.Windows;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using log4net;
using Spring.Context;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    public class EmbeddedFlowReusableConverter : IApplicationContextAware
    {
        /// <summary>
        /// Shared logger; Convert uses it to report exceptions as warnings instead of rethrowing
        /// them.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(EmbeddedFlowReusableConverter));

        #region Properties

        /// <summary>
        /// Spring sets this because the class implements IApplicationContextAware;
        /// GetDataflowController uses it to look up canvas and association objects by name.
        /// </summary>
        public IApplicationContext ApplicationContext { get; set; }
        public EditingContextFactory EditingContextFactory { get; set; }
        public DataflowControllerFactory DataflowControllerFactory { get; set; }

        public ReusableStageConverter ReusableStageConverter { get; set; }
        public StageConnector StageConnector { get; set; }

        /// <summary>
        /// When this is null nothing is saved, so Convert returns false without replacing the
        /// stage.
        /// </summary>
        public DataflowSaveHelper DataflowSaveHelper { get; set; }
        public ViewSerializer ViewSerializer { get; set; }
        public DataflowIDHelper DataflowIdHelper { get; set; }

        #endregion

        /// <summary>
        /// Returns true only when the subflow was created, saved and swapped in. It returns false
        /// when the stage has no CanvasNode on this controller, when no ID could be generated, or
        /// when saving fails or cannot run. Exceptions are logged and turned into false.
        /// </summary>
        public bool Convert(DataflowController controller, Stage stage)
        {
            var succeeded = false;
            // Records whether the subflow reached storage, so the catch block knows whether there
            // is anything to roll back.
            var saved = false;
            DataflowEditingContext subflowEditingContext = null;
            try
            {
                // Only a stage drawn as a CanvasNode on the parent canvas can be converted; any
                // other stage falls through and returns false.
                var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
                if (canvasObject != null)
                {
                    subflowEditingContext = this.CreateSubflow(stage);
                    if (subflowEditingContext == null)
                    {
                        return false;
                    }

                    // Save subflow
                    if (DataflowSaveHelper != null)
                    {
                        // The default name offered for the save is the flow ID of the context's UI
                        // container.
                        saved = DataflowSaveHelper.Save(subflowEditingContext, new SaveOptions { DefaultName = subflowEditingContext.UIContainer.FlowID }).Success;
                    }
                    if (saved)
                    {
                        // Update model view associations of stage and child nodes to new subflow's controller.
                        this.ReusableStageConverter.UpdateEventsForEditingContext(subflowEditingContext);

                        // Model is shared between subflow stage and canvas nodes.
                        // Only the canvasNode needs to be associated with the subflow's controller.
                        var subflowID = subflowEditingContext.DataflowController.Dataflow.Metadata.ID;
                        // Runs only after a successful save, so the replacement refers to a
                        // subflow ID that has been stored.
                        ReusableStageConverter.ReplaceStage(subflowID, controller, stage, canvasObject);
                        succeeded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(string.Format("Error during Convert(): {0}", ex));
                // Before the save nothing has been stored, so no rollback is attempted and
                // succeeded is still false.
                if (saved)
                {
                    ReusableStageConverter.Rollback(subflowEditingContext);
                    succeeded = false;
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Builds the editing context for the stage's child dataflow, or returns null when the ID
        /// helper reports that no dataflow ID was generated.
        /// </summary>
        private DataflowEditingContext CreateSubflow(Stage stage)
        {
            var childDataflow = stage.ChildDataflow;
            // Needed to create the child controller.
            childDataflow.ViewData = stage.ChildViewData;
            var childController = GetDataflowController(childDataflow);
            // Restores the child flow's node layout onto the new controller's canvas from the view
            // data stored on the stage.
            this.ViewSerializer.Deserialize(childDataflow.ViewData, childController);

            var context = this.EditingContextFactory.CreateEditingContext(childController, false);
            context.NewFlow = true;
            context.DataflowType = DataflowType.Subflow;

            // The stage name is passed to the ID helper; a false result aborts the conversion.
            var idGenerated = this.DataflowIdHelper.GetDataflowID(context.DataflowController.Dataflow.Metadata as DataflowMetadata, false, stage.Name);
            if (!idGenerated)
            {
                return null;
            }
            return context;
        }

        private DataflowController GetDataflowController(Elvizo.ESD.Dataflows.Dataflow dataflow)
        {
            // Both objects are fetched by name from the application context; each `as` cast yields
            // null if the object has another type.
            var canvas = this.ApplicationContext.GetObject("NewCanvas") as Controls.Canvas.CanvasControl;
            var mva = this.ApplicationContext.GetObject("NewModelViewAssociation") as ModelViewAssociation;
            var childController = this.DataflowControllerFactory.CreateDataflowController(dataflow, canvas, mva);
            return childController;
        }
    }
}

/*
 * Exports one dataflow to a file chosen in a save dialog, and imports dataflows from files chosen
 * in an open dialog. Export works from either a stored definition, where a selected version takes
 * precedence, or just an ID. It fetches the flow XML from the dataflow service and writes it to
 * the chosen path; failures are logged and shown rather than thrown. Import passes the chosen
 * files to an ImportHelper built from the injected policy and dialog factory, and reports any
 * collected errors. It then publishes an event closing the imported flows and, when exactly one
 * was imported, an event opening it.
 */
using System;
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Import;
using Elvizo.ESD.Common.Applications.Editing.Flows;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using Elvizo.ESD.Utilities;
using Elvizo.ESDCommonUI;
using System.Collections.Specialized;
using System.Collections;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// Export/Import Class for Dataflows
    /// </summary>
    public class DataflowExporter : FlowImportExport
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowExporter));
        private readonly IDataflowImportPolicy importPolicy;
        private readonly CommonEditorDialogFactory commonEditorDialogFactory;
        #region Constructors

        /// <summary>
        /// Construct a new DataflowExporter.
        /// </summary>
        /// <param name="eventMediator">The IEventMediator to notify.</param>
        /// <param name="importPolicy">The ImportPolicy to use for Dataflow imports.</param>
        /// <param name="commonEditorDialogFactory">The dialog factory to use for Dataflow imports.</param>
        public DataflowExporter(IEventMediator eventMediator,
            IDataflowImportPolicy importPolicy, CommonEditorDialogFactory commonEditorDialogFactory)
            : base()
        {
            // Import publishes its close and open events through this mediator.
            EventMediator = eventMediator;
            this.importPolicy = importPolicy;
            this.commonEditorDialogFactory = commonEditorDialogFactory;
        }

        #endregion
        #region Functions

        public void ExportDataflow(DataflowDefinition dataflowDefinition)
        {
            // Passing the definition makes the export prefer a selected version or the definition
            // itself over a lookup by ID.
            ExportDataflow(dataflowDefinition, dataflowDefinition.ID);
        }

        /// <summary>
        /// Export a flow referenced by id.
        /// </summary>
        /// <param name="flowId">The UID of the flow to export.</param>
        public override void Export(string flowId)
        {
            ExportDataflow(flowId);
        }

        /// <summary>
        /// Export a dataflow referenced by id.
        /// </summary>
        /// <param name="dataflowId">The UID of the dataflow to export.</param>
        public void ExportDataflow(string dataflowId)
        {
            // A null definition makes the private overload export the stored flow by ID.
            ExportDataflow(null, dataflowId);
        }

        private void ExportDataflow(DataflowDefinition dataflowDefinition, string dataflowId)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = Resources.ImportExportDialogFilter,
                DefaultExt = Resources.DefaultExtension,
                Title = Resources.ExportTitle
            };

            //Set a default filename
            string defaultName = dataflowId;
            // A null or empty ID falls back to the default dataflow name as the suggested file
            // name.
            if ((defaultName == null) || string.Empty.Equals(defaultName))
            {
                defaultName = Resources.DefaultDataflowName;
            }

            if (DisplayExportDialog(dialog, defaultName) == DialogResult.OK)
            {
                try
                {
                    string flowXml;
                    // Without a definition the stored flow is exported by ID. With one, the
                    // version returned by GetSelectedVersion wins if present; otherwise the
                    // definition itself is exported.
                    if (dataflowDefinition == null)
                    {
                        flowXml = DataflowService.ExportDataflowByID(dataflowId);
                    }
                    else
                    {
                        VersionHistory versionHistory = GetSelectedVersion();
                        flowXml = versionHistory != null ?
                            DataflowService.ExportByVersionID(versionHistory.VersionId) :
                            DataflowService.ExportDataflow(dataflowDefinition);
                    }

                    SaveExportedFile(flowXml, dialog.FileName);
                }
                catch (Exception ex)
                {
                    // Every exception, whether from the service or from saving the file, is caught
                    // here, so callers never see an export failure.
                    log.Error(string.Format("Unknown exception!\nMessage: {0}\nStacktrace: {1}", ex.Message, ex.StackTrace));
                    Elvizo.ESD.CM.MessageBox.ShowError(Resources.UnableToExport, ex);
                }
            }
        }

        /// <summary>
        /// Import a Dataflow.
        /// </summary>
        public IFlowDefinition[] Import()
        {
            var helper = new ImportHelper(importPolicy, commonEditorDialogFactory);
            OpenFileDialog dialog = new OpenFileDialog
            {
                DefaultExt = Resources.DefaultExtension,
                Filter = Resources.ImportExportDialogFilter,
                Title = Resources.ImportTitle
            };

            // ImportMultiple fills both collections; they stay empty if the dialog is cancelled.
            ArrayList dataflowDefinitions = new ArrayList();
            StringCollection errors = new StringCollection();

            if (DisplayImportDialog(dialog) == DialogResult.OK)
            {
                // Flows that already exist are gathered first and passed to ImportMultiple
                // together with the file names; both calls receive false for the same flag.
                var existingFlowsToBeOverrwritten = helper.GetExistingFlows(dialog.FileNames, false);
                helper.ImportMultiple(dialog.FileNames, existingFlowsToBeOverrwritten, 
                                      dataflowDefinitions, errors, false);               
            }

            if (errors.Count > 0)
            {
                DisplayErrorMessage(errors);
            }

            // The typed ToArray throws if any collected element is not an IFlowDefinition.
            // CloseFlowsEvent is published even when nothing was imported, with an empty array.
            var importedFlows = (IFlowDefinition[]) dataflowDefinitions.ToArray(typeof (IFlowDefinition));
            EventMediator.FireEvent(new CloseFlowsEvent(importedFlows));
            // Only a single import is opened automatically; for example, importing three files
            // closes all three but opens none.
            if (importedFlows.Length == 1)
            {
                EventMediator.FireEvent(new OpenDataflowEvent(importedFlows[0].ID));
            }
            return importedFlows;
        }
        #endregion
    }
}

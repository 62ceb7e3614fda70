/*
 * Exports and imports process flows through Windows file dialogs. Export picks its source in one
 * of three ways: by flow ID from the process flow service when no definition is given, by the
 * selected version when one is chosen, or else from the in-memory definition. The resulting string
 * is saved to the chosen file. Import delegates file reading to an ImportHelper and collects the
 * imported definitions and any error messages. It then fires a CloseFlowsEvent for every result
 * and opens the flow when exactly one was imported.
 */
using System;

using System.Windows.Forms;

using log4net;

using Elvizo.ESD.CM;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESD.Common.Applications.ProcessFlows.Events;

using Elvizo.ESD.Common.Applications.Dataflows.Events;

using Elvizo.ESDCommonUI;

using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Dataflows;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.Common.Applications.Editing.Flows;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;

using Elvizo.ESD.SAL.DataTypes.Versioning;
using System.Collections.Specialized;
using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.SAL.Services;

using System.Collections;

namespace Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing
{
    public class ProcessFlowExporter : FlowImportExport
    {

        #region Attributes

        private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowExporter));

        /// <summary>
        /// Handle to the CommonEditorDialogFactory
        /// </summary>
        private CommonEditorDialogFactory commonEditorDialogFactory;
        /// <summary>
        /// Must be set before Import is called, because Import passes it straight to the
        /// ImportHelper it creates.
        /// </summary>
        public CommonEditorDialogFactory CommonEditorDialog
        {
            get { return commonEditorDialogFactory; }
            set { commonEditorDialogFactory = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes a null definition, which makes the three-argument overload export by ID through
        /// the service.
        /// </summary>
        public override void Export(string flowId)
        {
            Export(null, flowId);
        }

        /// <summary>
        /// Uses the definition's own ID as both the suggested file name and the flow ID.
        /// </summary>
        public void Export(ProcessFlowDefinition flowDefinition)
        {
            Export(flowDefinition, flowDefinition.ID);
        }

        /// <summary>
        /// Exports the process flow.
        /// </summary>
        /// <param name="flowDefinition">the process flow</param>
        public void Export(ProcessFlowDefinition flowDefinition, string flowId)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Resources.FlowFileType;
            saveFileDialog.DefaultExt = Resources.DefaultFlowExtension;
            saveFileDialog.Title = Resources.FlowExportTitle;
            // The flow ID doubles as the suggested file name; for example, a null or empty ID
            // falls back to the default name from resources.
            string name = flowId;
            if (name == null || String.Empty.Equals(name))
            {
                name = Resources.DefaultFlowName;
            }

            // Nothing is exported unless the user confirms the dialog; Cancel leaves the method
            // without any message.
            if (DisplayExportDialog(saveFileDialog, name) == DialogResult.OK)
            {
                try
                {
                    string exportedString;
                    // A null definition means the flow is exported as stored on the server, looked
                    // up by its ID.
                    if (flowDefinition == null)
                    {
                        exportedString = ProcessflowService.ExportProcessFlowByID(flowId);
                    }
                    else
                    {
                        // When a version is selected, that stored version is exported instead of
                        // the in-memory definition.
                        VersionHistory versionHistory = GetSelectedVersion();
                        if (versionHistory != null)
                        {
                            // ExportByVersionID is reached through the IFlowManager interface, so
                            // the service object must implement it or the cast throws.
                            exportedString = ((IFlowManager)ProcessflowService).ExportByVersionID(versionHistory.VersionId);
                        }
                        else
                        {
                            exportedString = ProcessflowService.ExportProcessFlow(
                                flowDefinition);
                        }
                    }

                    // Saving runs inside the same try block, so file write errors are reported the
                    // same way as service errors.
                    SaveExportedFile(exportedString, saveFileDialog.FileName);
                }

                catch (Exception exception)
                {
                    // Every exception is logged with its stack trace and shown to the user, then
                    // swallowed; the caller gets no signal that the export failed.
                    log.Error(String.Format("Unknown exception!\nMessage: {0}\nStacktrace: {1}",
                        exception.Message, exception.StackTrace));
                    Elvizo.ESD.CM.MessageBox.ShowError(Resources.UnableToExport,
                        exception);
                }
            }
        }

        /// <summary>
        /// Imports the process flow.
        /// </summary>
        /// <returns>the imported flow definitions</returns>
        public IFlowDefinition[] Import()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = Resources.DefaultFlowExtension;
            openFileDialog.Filter = Resources.FlowFileType;
            openFileDialog.Title = Resources.FlowImportTitle;


            // Filled by ImportMultiple with the definitions that were imported; it stays empty
            // when the dialog is cancelled.
            ArrayList resultingDataflows = new ArrayList();

            // Gathers per-file problems reported by ImportMultiple so they can be shown together
            // in one message after the import.
            StringCollection messages = new StringCollection();

            ImportHelper importHelper = new ImportHelper(null, commonEditorDialogFactory);
            if (DisplayImportDialog(openFileDialog) == DialogResult.OK)
            {
                // The existing-flow list is computed first and then handed to ImportMultiple
                // together with the same file names.
                StringCollection existingFlows = importHelper.GetExistingFlows(
                    openFileDialog.FileNames, true);

                importHelper.ImportMultiple(openFileDialog.FileNames,
                    existingFlows,
                    resultingDataflows,
                    messages,
                    true);
            }

            // Errors are shown once for the whole batch rather than once for each file.
            if (messages.Count > 0)
            {
                DisplayErrorMessage(messages);

            }

            // Converts the untyped list into a typed array; an element that is not an
            // IFlowDefinition makes ToArray throw.
            IFlowDefinition[] definitions =
                (IFlowDefinition[])
                resultingDataflows.ToArray(typeof(IFlowDefinition));

            // Fired even when the dialog was cancelled, in which case the array is empty.
            EventMediator.FireEvent(new CloseFlowsEvent(definitions));

            // Opens a flow only when exactly one was imported; for example, importing three files
            // closes all three and opens none.
            if (definitions.Length == 1)
            {
                EventMediator.FireEvent(new OpenProcessFlowEvent(
                    definitions[0].ID));
            }
            return definitions;

        }

        #endregion
    }
}

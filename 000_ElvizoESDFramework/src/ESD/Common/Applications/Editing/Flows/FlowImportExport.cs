using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using Elvizo.ESD.SAL.Services;
using log4net;

namespace Elvizo.ESD.Common.Applications.Editing.Flows
{
    /// <summary>
    /// Base of the exporters that write flows to files and read them back: the file dialogs, the file
    /// reading and writing, and the error list shown after an import.
    /// </summary>
    public abstract class FlowImportExport
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FlowImportExport));

        /// <summary>
        /// Where the exporter announces the flows it imported.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// The version chosen in the versions pane, exported instead of the open flow while set.
        /// </summary>
        public VersionHistory SelectedVersion { get; set; }

        /// <summary>
        /// The server's dataflow service.
        /// </summary>
        protected IDataflowService DataflowService
        {
            get { return ServiceFacade.Instance.DataFlowService; }
        }

        /// <summary>
        /// The server's process flow service.
        /// </summary>
        protected IProcessflowService ProcessflowService
        {
            get { return ServiceFacade.Instance.ProcessflowService; }
        }

        /// <summary>
        /// Exports the stored flow with the ID to a file the user chooses.
        /// </summary>
        public abstract void Export(string flowId);

        /// <summary>
        /// Reads a flow file. A file that cannot be read adds its error to the list and gives null.
        /// </summary>
        public static string ReadImportFile(string filename, StringCollection errors)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            string content = null;
            try
            {
                content = File.ReadAllText(filename, Encoding.UTF8);
            }
            catch (IOException e)
            {
                log.Error(string.Format("Unable to read {0}: {1}", filename, e));
                if (errors != null)
                {
                    errors.Add(string.Format("{0}: {1}", Path.GetFileName(filename), e.Message));
                }
            }
            return content;
        }

        /// <summary>
        /// Shows the save dialog with the suggested file name.
        /// </summary>
        protected DialogResult DisplayExportDialog(SaveFileDialog dialog, string defaultName)
        {
            dialog.FileName = defaultName;
            dialog.AddExtension = true;
            dialog.OverwritePrompt = true;
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the open dialog; several files may be chosen.
        /// </summary>
        protected DialogResult DisplayImportDialog(OpenFileDialog dialog)
        {
            dialog.Multiselect = true;
            dialog.CheckFileExists = true;
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Writes the exported flow to the file.
        /// </summary>
        protected void SaveExportedFile(string content, string fileName)
        {
            File.WriteAllText(fileName, content ?? string.Empty, Encoding.UTF8);
            log.DebugFormat("Exported flow written to {0}", fileName);
        }

        /// <summary>
        /// The version to export instead of the open flow, or null.
        /// </summary>
        protected VersionHistory GetSelectedVersion()
        {
            return SelectedVersion;
        }

        /// <summary>
        /// Shows the errors of an import, one a line.
        /// </summary>
        protected void DisplayErrorMessage(StringCollection messages)
        {
            var text = new StringBuilder();
            foreach (string message in messages)
            {
                text.AppendLine(message);
            }
            MessageBox.Show(text.ToString(), "Import", MessageButtons.OK, MessageIcon.Error);
        }
    }
}

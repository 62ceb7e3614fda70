// Stands in for the enterprise server's storage: everything the server holds for one run (folders, flows with their versions, job and process runs, report files), in memory.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The state one in-process server keeps for one run. The services lock <see cref="SyncRoot"/>
    /// while they read or change it. Runs move from running to succeeded once
    /// <see cref="RunDuration"/> of running time has passed, which the next query notices.
    /// </summary>
    public class ServerState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ServerState));

        /// <summary>
        /// The setting that names the server's URL.
        /// </summary>
        public const string UrlSetting = "EnterpriseServerUrl";

        /// <summary>
        /// The setting that gives the seconds a run takes.
        /// </summary>
        public const string RunSecondsSetting = "EnterpriseServerRunSeconds";

        /// <summary>
        /// The URL used when the setting names none.
        /// </summary>
        public const string DefaultUrl = "http://localhost:8080/esd";

        public const string Running = "running";
        public const string Paused = "paused";
        public const string Succeeded = "succeeded";
        public const string Cancelled = "cancelled";

        private int lastRunNumber;

        /// <summary>
        /// Marks this server's report IDs: run numbers start again with each server, but the
        /// client keeps downloaded reports by ID.
        /// </summary>
        private readonly string reportPrefix = Guid.NewGuid().ToString("N").Substring(0, 8) + "-";

        /// <summary>
        /// Starts a server from the settings and the data file.
        /// </summary>
        public ServerState(ServerData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Data = data;
            SyncRoot = new object();

            string url = ConfigurationManager.AppSettings[UrlSetting];
            BaseUrl = (string.IsNullOrEmpty(url) ? DefaultUrl : url).TrimEnd('/');
            Host = new Uri(BaseUrl).Host;
            UserName = Environment.UserName;

            double seconds;
            string runSeconds = ConfigurationManager.AppSettings[RunSecondsSetting];
            RunDuration = TimeSpan.FromSeconds(
                double.TryParse(runSeconds, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 2);

            RootFolders = new FolderCollection
            {
                new Folder
                {
                    ID = Guid.NewGuid().ToString(),
                    label = string.IsNullOrEmpty(data.rootFolder) ? "Flows" : data.rootFolder,
                    editable = true,
                    deleteable = false,
                    items = new FolderCollection()
                }
            };
            Dataflows = new Dictionary<string, FlowRecord<DataflowDefinition>>(StringComparer.Ordinal);
            ProcessFlows = new Dictionary<string, FlowRecord<ProcessFlowDefinition>>(StringComparer.Ordinal);
            Jobs = new List<JobRun>();
            Processes = new List<ProcessRun>();
            Reports = new Dictionary<string, string>(StringComparer.Ordinal);
            log.InfoFormat("In-process server {0} started at {1}", Host, BaseUrl);
        }

        /// <summary>
        /// The lock of the state.
        /// </summary>
        public object SyncRoot { get; private set; }

        /// <summary>
        /// The catalogs and settings of the data file.
        /// </summary>
        public ServerData Data { get; private set; }

        /// <summary>
        /// The server's URL, without a trailing slash.
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// The server's host name.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// The running time a run takes.
        /// </summary>
        public TimeSpan RunDuration { get; private set; }

        /// <summary>
        /// The server explorer's root folders.
        /// </summary>
        public FolderCollection RootFolders { get; private set; }

        /// <summary>
        /// The stored dataflows by ID.
        /// </summary>
        public Dictionary<string, FlowRecord<DataflowDefinition>> Dataflows { get; private set; }

        /// <summary>
        /// The stored process flows by ID.
        /// </summary>
        public Dictionary<string, FlowRecord<ProcessFlowDefinition>> ProcessFlows { get; private set; }

        /// <summary>
        /// The job runs, oldest first.
        /// </summary>
        public List<JobRun> Jobs { get; private set; }

        /// <summary>
        /// The process runs, oldest first.
        /// </summary>
        public List<ProcessRun> Processes { get; private set; }

        /// <summary>
        /// The report files of the runs (HTML) by report ID.
        /// </summary>
        public Dictionary<string, string> Reports { get; private set; }

        /// <summary>
        /// The number of the next run (jobs and processes share the count, so run IDs are unique).
        /// </summary>
        public int NextRunNumber()
        {
            return ++lastRunNumber;
        }

        /// <summary>
        /// Moves every run whose running time is over to succeeded.
        /// </summary>
        public void Advance()
        {
            DateTime now = DateTime.Now;
            foreach (JobRun job in Jobs.Where(job => job.Result.status == Running && job.RunningTime(now) >= RunDuration))
            {
                CompleteJob(job, now);
            }
            foreach (ProcessRun process in Processes.Where(process => process.Status.State == Running && process.RunningTime(now) >= RunDuration))
            {
                process.Finish(Succeeded, now);
            }
        }

        private void CompleteJob(JobRun job, DateTime now)
        {
            job.Finish(Succeeded, now);

            List<ReportDescriptor> reports = new List<ReportDescriptor>();
            List<ResourceBundleDescriptor> bundles = new List<ResourceBundleDescriptor>();
            ReportDefinition[] definitions = job.Snapshot.reports ?? new ReportDefinition[0];
            for (int i = 0; i < definitions.Length; i++)
            {
                ReportDefinition definition = definitions[i];
                ReportDescriptor report = new ReportDescriptor
                {
                    id = reportPrefix + job.Result.id + "-" + (i + 1),
                    name = definition.label ?? definition.reportTemplateName,
                    outputFormat = definition.outputFormat
                        ?? (Data.reportConfiguration == null ? null : Data.reportConfiguration.defaultOutputFormat) ?? "html"
                };
                reports.Add(report);
                bundles.Add(new ResourceBundleDescriptor { id = report.id, source = definition.reportTemplateName, type = "report" });
                Reports[report.id] = WriteReport(job, definition, report);
            }
            job.Result.reports = reports.ToArray();
            job.Result.resourceBundles = bundles.ToArray();
        }

        private static string WriteReport(JobRun job, ReportDefinition definition, ReportDescriptor report)
        {
            StringBuilder html = new StringBuilder();
            html.AppendFormat("<html><head><title>{0}</title></head><body>", Encode(report.name));
            html.AppendFormat("<h1>{0}</h1>", Encode(report.name));
            html.AppendFormat("<p>Template: {0}<br/>Job: {1} ({2})<br/>Started: {3}<br/>Finished: {4}<br/>Status: {5}</p>",
                Encode(definition.reportTemplateName), Encode(job.Result.id), Encode(job.Result.name),
                job.Result.started, job.Result.finished, Encode(job.Result.status));
            if (definition.parameters != null && definition.parameters.Length > 0)
            {
                html.Append("<table border=\"1\"><tr><th>Parameter</th><th>Value</th></tr>");
                foreach (DefinitionProperty parameter in definition.parameters.Where(parameter => parameter != null))
                {
                    html.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", Encode(parameter.name), Encode(parameter.value));
                }
                html.Append("</table>");
            }
            html.Append("</body></html>");
            return html.ToString();
        }

        private static string Encode(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? string.Empty);
        }

        /// <summary>
        /// Writes a run's log on the file server and returns it as the file the client fetches;
        /// null when the file server can't be written.
        /// </summary>
        public FileResource WriteRunLog(string folder, string runId, IEnumerable<string> lines)
        {
            try
            {
                FileServerConnection connection = FileServerServiceFactory.Instance.FileServerService.GetDefaultFileServerConnection();
                if (connection == null)
                {
                    return null;
                }
                string serverPath = folder + "/" + runId + "/run.log";
                string file = Path.Combine(connection.RootFolder, folder, runId, "run.log");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllLines(file, lines.ToArray());
                return new FileResource { ServerPath = serverPath };
            }
            catch (Exception e)
            {
                log.Warn("The run log of " + runId + " can't be written", e);
                return null;
            }
        }

        /// <summary>
        /// The folder or flow item with the ID, and the collection that holds it; null when there is none.
        /// </summary>
        public Folder FindFolder(string id, out FolderCollection holder)
        {
            return FindFolder(RootFolders, id, out holder);
        }

        private static Folder FindFolder(FolderCollection folders, string id, out FolderCollection holder)
        {
            holder = null;
            if (folders == null)
            {
                return null;
            }
            foreach (Folder folder in folders)
            {
                if (folder.ID == id)
                {
                    holder = folders;
                    return folder;
                }
                Folder found = FindFolder(folder.items, id, out holder);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The IDs of the stored dataflows that use the flow: its stages name the flow or its
        /// subflow stage descriptors name it.
        /// </summary>
        public List<string> FlowsUsing(string dataflowId)
        {
            return Dataflows.Values
                .Where(record => record.Definition.ID != dataflowId && Uses(record.Definition, dataflowId))
                .Select(record => record.Definition.ID)
                .OrderBy(id => id, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        private static bool Uses(DataflowDefinition definition, string dataflowId)
        {
            if (definition == null || definition.stages == null)
            {
                return false;
            }
            return definition.stages.Any(stage => stage != null &&
                (stage.stageName == dataflowId || Uses(stage.childDataflowDefinition, dataflowId)));
        }
    }
}

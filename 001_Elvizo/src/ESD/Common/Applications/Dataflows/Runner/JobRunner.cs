/*
 * Submits a dataflow definition as a job and reports the outcome as a bool. Run first calls
 * CanRunJob, which refuses, with a message box, a flow that has no stages or whose source and sink
 * stages have no settings. If those checks pass, the job is submitted through ServiceFacade and
 * the returned job ID is stored for ExecutionID. The returned file resources are handed to a
 * LocalFileManager, and a JobSubmittedEvent is fired when an EventHelper is set. Any exception
 * during that sequence is logged, shown to the user and turned into a false result.
 */
using System;
using System.Collections;
using System.Text;

using Elvizo.ESD.Common.Applications.Execution.Runner;
using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.CM;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESD.Common.Applications.FileProcessor;
using Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener;

using Elvizo.ESD.Controls.Canvas;

using Elvizo.ESDCommonUI;

using Elvizo.ESD.Managers;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Runner
{
    public class JobRunner : IRunner
    {
        #region Constructors

        public JobRunner(DataflowDefinition dataflowDefinition)
        {
            if (dataflowDefinition == null)
            {
                throw new ArgumentNullException("dataflowDefinition");
            }
            this.dataflowDefinition = dataflowDefinition;
        }
        #endregion

        #region Attributes

        private static readonly ILog log = LogManager.GetLogger(typeof(JobRunner));

        /// <summary>
        /// Stage names compared exactly, and case-sensitively, in GetNoSettingStages; only these
        /// five kinds must have settings before a run.
        /// </summary>
        const string SOURCE = "source";
        const string DBSOURCE = "dbsource";
        const string SINK = "sink";
        const string DBSINK = "dbsink";
        const string XMLSOURCE = "xmlsource";

        /// <summary>
        /// Gets the execution ID of the executing flow.
        /// </summary>
        public string ExecutionID
        {
            // Null until Run has submitted a job successfully; later Run calls overwrite it.
            get { return jobID; }
        }

        /// <summary>
        /// The dataflow definition
        /// </summary>
        private readonly DataflowDefinition dataflowDefinition;

        private string jobID;

        /// <summary>
        /// Optional; when it is null, Run still submits the job but no JobSubmittedEvent is fired.
        /// </summary>
        private EventHelper eventHelper;
        public EventHelper EventHelper
        {
            get { return eventHelper; }
            set { eventHelper = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the job.
        /// </summary>
        /// <returns>true if the job was submitted successfully; otherwise, false.
        /// </returns>
        public bool Run()
        {
            // Stays false unless every step up to and including the event has completed without
            // throwing.
            bool success = false;

            // The checks show their own message boxes, so a false result here needs no further
            // reporting.
            if (CanRunJob())
            {
                try
                {
                    //submit the job and download files in response
                    JobSubmitInfo jobResult = ServiceFacade.Instance.JobService.SubmitJob(dataflowDefinition);
                    // The ID is stored before the files are processed, so ExecutionID stays set
                    // even if a later step throws and Run returns false.
                    jobID = jobResult.JobId;

                    // Both exception listeners are passed to the file manager, which handles the
                    // job's returned file resources locally under the job ID.
                    LocalFileManager fileManager = new LocalFileManager();
                    fileManager.ProcessLocalFiles(jobResult.FileResources, jobResult.JobId,
                        new LogJobCommentExceptionListener(), new LogExceptionListener());

                    // Log Jobs Run
                    if (eventHelper != null)
                    {
                        // The event carries the job ID and the context that started the run, so
                        // subscribers can tell which editor the job came from.
                        JobSubmittedEvent jobSubEvent = new JobSubmittedEvent();
                        jobSubEvent.JobId = this.jobID;
                        jobSubEvent.InvokingContext = InvokingContext;

                        eventHelper.FireEvent(jobSubEvent);
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    // Any failure in submission, file handling or event firing ends up here and
                    // makes Run return false.
                    log.Error("Problem submit error", e);
                    MessageBox.ShowError(Resources.ProblemSubmittingJob, e);
                }
            }
            return success;
        }

        #region Job Checks
        /// <summary>
        /// Determines whether this instance can run.
        /// </summary>
        /// <returns></returns>
        private bool CanRunJob()
        {
            bool canRun = false;

            // Reads the public lowercase field of the definition directly.
            StageDefinitionCollection stages = dataflowDefinition.stages;

            //ask if should go on if no stages
            if (stages != null && stages.Count > 0)
            {
                // Reached only when at least one stage exists; a null or empty stage collection
                // shows the no-stages message instead.
                canRun = HasStageSettings();
            }
            else
            {
                MessageBox.Show(Resources.ErrorNoStages,
                    Resources.CoundNotRunJob,
                    MessageButtons.OK);
            }

            return canRun;
        }

        /// <summary>
        /// Determines whether the required stages have settings before running
        /// the job.
        /// </summary>
        /// <returns>true if required stages have settings; otherwise, false.
        /// </returns>
        private bool HasStageSettings()
        {
            bool canRun = false;

            // The returned list is never null; an empty list means every required stage is
            // configured.
            ArrayList noSettingStages = GetNoSettingStages();
            if (noSettingStages.Count > 0)
            {
                //-----------Alert user to lack of settings-----------
                //warn the user the failure
                StringBuilder message = new StringBuilder();

                message.Append(Resources.NoSettingsIntro);

                //show stages in list
                foreach (StageDefinition stage in noSettingStages)
                {
                    // Each stage label gets its own indented line; for example, two unconfigured
                    // stages labeled A and B give "    A\r\n    B\r\n" between the intro and end
                    // text.
                    message.AppendFormat("    {0}\r\n", stage.label);
                }

                message.Append(Resources.NoSettingsEnd);

                MessageBox.Show(message.ToString(),
                    Resources.CoundNotRunJob,
                    MessageButtons.OK);
            }
            else
            {
                canRun = true;
            }

            return canRun;
        }

        /// <summary>
        /// Gets the stages without any settings.
        /// </summary>
        /// <returns>list of stages without settings</returns>
        private ArrayList GetNoSettingStages()
        {
            ArrayList noSettingStages = new ArrayList();
            //check all stages for default settings
            foreach (StageDefinition sd in dataflowDefinition.stages)
            {
                // Any of the three source names counts as a source; a source whose settings are
                // null is reported.
                if (sd.stageName == SOURCE || sd.stageName == DBSOURCE || sd.stageName == XMLSOURCE)
                {
                    if (sd.settings == null) // unconfigured source
                    {
                        noSettingStages.Add(sd);
                    }
                }
                else if (sd.stageName == SINK || sd.stageName == DBSINK)
                {
                    if (sd.settings == null) // unconfigured sink
                    {
                        noSettingStages.Add(sd);
                    }
                }
            }
            return noSettingStages;
        }

        #endregion

        /// <summary>
        /// Copied into the JobSubmittedEvent; it may be null and is not checked.
        /// </summary>
        public DataflowEditingContext InvokingContext { get; set; }
        #endregion
    }
}

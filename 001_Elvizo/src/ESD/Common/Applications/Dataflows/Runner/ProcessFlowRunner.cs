using System;
using System.Net;
using System.Threading;

using Elvizo.ESD.Common.Applications.Execution.Runner;
using Elvizo.ESD.Common.Applications.FileProcessor;
using Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener;

using Elvizo.ESD.CM;

using Elvizo.ESD.Managers;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.SAL.Services;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Runner
{
    /// <summary>
    /// Runs a process flow.
    /// </summary>
    public class ProcessFlowRunner : IRunner
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowRunner));

        /// <summary>
        /// How many times a null status is retried: up to 4 calls and 3 waits in all before giving
        /// up.
        /// </summary>
        private const int MAX_STATUS_CHECKS = 3;

        private const string RUNNING = "running";

        private const string submitError = "There was a problem submitting this process flow to the server.";
        private const string couldNotRunProcessFlow = "Could Not Run Process Flow";
        private const string noActivitiesError =
		"You may not run a process flow that has no activities defined.";
        private const string noSuccessActivityError =
		"You may not run a process flow that has no success activity defined.\n"
			+ "Please drag out a success activity from the toolbox to the process flow.";

        private const string cantRetrieveStatus = "Unable to retrieve the process flow status.";

	    #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProcessFlowRunner class.
        /// </summary>
        /// <param name="processFlowDefinition">process flow definition</param>
        public ProcessFlowRunner(ProcessFlowDefinition processFlowDefinition,
            IProcessflowService processFlowService
            )
        {
            if (processFlowDefinition == null)
            {
                throw new ArgumentNullException("processFlowDefinition");
            }
            if (processFlowService == null)
            {
                throw new ArgumentNullException("processFlowService");
            }

            definition = processFlowDefinition;
            this.processFlowService = processFlowService;
            
            // poll at 100 ms
            PollInterval = 100;
            State = ThreadState.Unstarted;
        }

        #endregion

        #region Attributes

        private readonly ProcessFlowDefinition definition;
        /// <summary>
        /// Gets the process flow definition.
        /// </summary>
        public ProcessFlowDefinition ProcessFlowDefinition
        {
            get { return definition; }
        }

        private string flowID;

        /// <summary>
        /// Gets the execution ID of the executing flow.
        /// </summary>
        public string ExecutionID
        {
            get { return Convert.ToString(flowID); }
        }

        private readonly IProcessflowService processFlowService;

        /// <summary>
        /// Gets or sets the number of milliseconds to poll for process flow file 
        /// results.
        /// </summary>
        public int PollInterval { get; set; }

        public ThreadState State { get; set; }

        public Exception Exception { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs a processflow asynchronously
        /// </summary>
        /// <returns>True, if process started successfuly, otherwise false</returns>
        public bool Run()
        {
            bool success = false;

            // Clears the error from an earlier run so that Exception reflects only this one.
            Exception = null;
            if (CanRunProcessFlow())
            {
                try
                {
                    // The ID must be set before the thread starts, because polling reads it
                    // through ExecutionID.
                    flowID = processFlowService.SubmitProcessFlow(definition).pflowId;

                    // A foreground thread, so it can keep the process alive until polling ends.
                    // State is not set to Running here; it only becomes Stopped when polling
                    // finishes.
                    Thread pollingThread = new Thread(new ThreadStart(PollForFiles));
                    pollingThread.Start();

                    success = true;
                }
                catch (Exception e)
                {
                    log.Error("Submit error", e);
                    MessageBox.ShowError(submitError, e);
                }
            }
            return success;
        }

        /// <summary>
        /// Determines whether this instance can run.
        /// </summary>
        /// <returns></returns>
        private bool CanRunProcessFlow()
        {
            // Refuses to run unless there is at least one activity and one of them is named
            // exactly "success", compared case-sensitively.
            bool canRun = true;

            ActivityDefinition[] activityDefs = definition.Activities;

            //refuse to run if there are no activities
            if (activityDefs == null || activityDefs.Length == 0)
            {
                MessageBox.Show(noActivitiesError,
                    couldNotRunProcessFlow, MessageButtons.OK);
                canRun = false;
            }
            else
            {
                bool foundSuccess = false;
                foreach (ActivityDefinition d in activityDefs)
                {
                    if ("success".CompareTo(d.ActivityName) == 0)
                    {
                        foundSuccess = true;
                    }
                }
                if (!foundSuccess)
                {
                    MessageBox.Show(noSuccessActivityError,
                        couldNotRunProcessFlow, MessageButtons.OK);
                    canRun = false;
                }

            }

            return canRun;
        }

        /// <summary>
        /// Polls the process flow server for and downloads process flow result.
        /// </summary>
        private void PollForFiles()
        {
            try
            {
                bool finalPass = false;
                do
                {
                    FileResource[] fileResources = null;
                    try
                    {
                        fileResources = processFlowService.GetFileResources(ExecutionID);
                    }
                    catch (WebException e)
                    {
                        // the server seems to be unavailabe for a moment, but it is
                        // still running best to swallow the exception. Don't wrap the
                        // complete call into a try catch because the ServiceFacade
                        // already handles the ConnectionException to log on again. 
                        // The WebException reaches the ServiceFacade only if the 
                        // logon is successful and the Connection to the
                        // Microsoft ESB has been lost temporarily.
                        log.Warn("Error polling files for process flow.  Retrying...", e);
                    }

                    if (fileResources != null && fileResources.Length > 0)
                    {
                        LocalFileManager fileManager = new LocalFileManager();
                        fileManager.ProcessLocalFiles(fileResources, ExecutionID,
                            new LogExceptionListener());
                    }
                    if (finalPass)
                    {
                        break;
                    }
                    WaitForPollInterval();

                    // One more fetch after the flow stops running picks up its last result files.
                    finalPass = !IsRunning();
                } while (true);
            }
            catch (Exception e)
            {
                Exception = e;
                log.Error("Error polling files for process flow", e);
            }
            finally
            {
                // Set on every exit, so callers can wait for Stopped and then check Exception.
                State = ThreadState.Stopped;
            }
        }

        private void WaitForPollInterval()
        {
            Thread.Sleep(this.PollInterval);
        }

        /// <summary>
        /// Gets a value indicating whether a process flow with the specified 
        /// instance id is still executing.
        /// </summary>
        /// <returns>true if the process flow with the specified instance id is 
        /// still executing; otherwise, false.
        /// </returns>
        private bool IsRunning()
        {
            // Any status other than exactly "running" ends polling, whether it means finished,
            // failed or unknown.
            return RUNNING == GetProcessFlowStatus();
        }

        /// <summary>
        /// Gets the process flow status.
        /// </summary>
        /// <returns></returns>
        private string GetProcessFlowStatus()
        {
            int numStatusChecks = 0;
            string status;
            // The counter is tested only after a null reply, so the sequence is call, wait, call,
            // and so on, up to 3 waits in total.
            while ((status = processFlowService.GetExecutionState(ExecutionID))
                == null && numStatusChecks++ < MAX_STATUS_CHECKS)
            {
                WaitForPollInterval();
            }
            if (status == null)
            {
                throw new ProcessFlowRunnerException(cantRetrieveStatus);
            }
            return status;
        }
        #endregion
    }
}

using System;
using Infragistics.Win.UltraWinDock;

namespace Common.Applications.Analysis.Interfaces
{
    /// <summary>
    /// The analysis tool of a dataflow editor: it is given the pane it shows in, and is told about
    /// every job that the editor submits so it can follow it.
    /// </summary>
    public interface IAnalysisToolController
    {
        /// <summary>
        /// Sets the dock pane the analysis tool shows in.
        /// </summary>
        DockablePaneBase AnalysisPane { set; }

        /// <summary>
        /// Called when a job of the edited dataflow was submitted.
        /// </summary>
        void OnJobSubmitted(String jobId);
    }
}

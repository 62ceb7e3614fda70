using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.Common.Applications.Dataflows.Runner
{
    /// <summary>
    /// Run returns false both on errors and on timeout, so a false result cannot tell the two
    /// apart. ExecutionID names this one run, separate from the flow itself.
    /// </summary>
    public interface IRunner
    {
        /// <summary>
        /// Runs this flow.
        /// </summary>
        /// <returns>True if the flow ran to completion, false if the flow had errors
        /// or timed out.</returns>

        bool Run();

        /// <summary>
        /// Gets the execution ID for this run of this dataflow.
        /// </summary>
        string ExecutionID { get; }
    }
}

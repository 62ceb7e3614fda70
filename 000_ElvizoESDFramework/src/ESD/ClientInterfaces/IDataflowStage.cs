using System.Collections;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A stage node: a processing step provided by a stage plug-in of the server.
    /// </summary>
    public interface IDataflowStage : IDataflowNode
    {
        /// <summary>
        /// Gets the name of the console (toolbox) item the stage was made from.
        /// </summary>
        string ConsoleItemName { get; }

        /// <summary>
        /// Gets the name of the stage's descriptor on the server.
        /// </summary>
        string DescriptorName { get; }

        /// <summary>
        /// Gets the id of the server the stage runs on.
        /// </summary>
        string ServerId { get; }

        /// <summary>
        /// Gets the stage's option values.
        /// </summary>
        IList Options { get; }

        /// <summary>
        /// Gets the stage's settings document.
        /// </summary>
        string Settings { get; }
    }
}

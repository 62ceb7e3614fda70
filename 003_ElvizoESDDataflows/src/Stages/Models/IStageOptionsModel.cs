using System.Collections;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    /// <summary>
    /// A stage model configured by named option values, with its runtime settings.
    /// </summary>
    public interface IStageOptionsModel : IStageModel
    {
        /// <summary>
        /// The option values by option name.
        /// </summary>
        Hashtable OptionValues { get; set; }

        /// <summary>
        /// The option values the stage started with, restored by a revert.
        /// </summary>
        Hashtable InitialOptionValues { get; set; }

        /// <summary>
        /// One field per option, describing its type.
        /// </summary>
        FieldDefinitionCollection OptionMetadata { get; set; }

        /// <summary>
        /// True when the stage's own option values replace the server's global ones.
        /// </summary>
        bool IsGlobalOptionsOverriden { get; set; }

        int NumberOfRuntimeInstances { get; set; }

        int BatchSize { get; set; }

        bool Distributed { get; set; }

        string GroupFieldName { get; set; }

        bool IsDistributable { get; set; }
    }
}

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    /// <summary>
    /// A stage model configured by one settings text, with its runtime settings.
    /// </summary>
    public interface IStageSettingsModel : IStageModel
    {
        string Settings { get; set; }

        int NumberOfRuntimeInstances { get; set; }

        int BatchSize { get; set; }

        bool Distributed { get; set; }

        string GroupFieldName { get; set; }

        bool IsDistributable { get; set; }
    }
}

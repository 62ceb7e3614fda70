using System;

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    /// <summary>
    /// The model of a stage whose kind has settings and which the server describes by its options
    /// alone (console item model "DefaultSettingsStageModel"): a <see cref="DefaultStageModel"/>
    /// that also holds the stage's settings text, which its options view writes.
    /// </summary>
    [Serializable]
    public class DefaultSettingsStageModel : DefaultStageModel, IStageSettingsModel
    {
        public string Settings { get; set; }
    }
}

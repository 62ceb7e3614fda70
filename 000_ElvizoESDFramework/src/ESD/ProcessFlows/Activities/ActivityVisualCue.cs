namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// The marks an activity shows on the canvas: not yet configured, or in error after validation.
    /// </summary>
    public class ActivityVisualCue
    {
        public bool ActivityUnConfig { get; set; }

        public bool ActivityError { get; set; }
    }
}

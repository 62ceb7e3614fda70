namespace Elvizo.ESD.Dataflows.Reports
{
    /// <summary>
    /// The cues for an ReportPainter.
    /// </summary>
    public class ReportVisualCue
    {
        /// <summary>
        /// Unconfigured (true) or configured (false).
        /// </summary>
        public bool UnConfig { get; set; }
        /// <summary>
        /// Only UnConfig is set here; Error is never written in these files.
        /// </summary>
        public bool Error { get; set; }
    }
}

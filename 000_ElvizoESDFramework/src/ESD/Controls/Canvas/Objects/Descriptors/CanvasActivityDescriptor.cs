namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Describes a process-flow activity node, with its join and split kinds.
    /// </summary>
    public class CanvasActivityDescriptor : CanvasNodeDescriptor
    {
        /// <summary>
        /// True when the activity waits for all its incoming transitions (and-join).
        /// </summary>
        public bool All { get; set; }

        /// <summary>
        /// True when the activity follows all its outgoing transitions (and-split).
        /// </summary>
        public bool SplitAll { get; set; }
    }
}

namespace Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint
{
    /// <summary>
    /// The model side of a watch point on a dataflow channel. Its canvas object (a
    /// CanvasInspectionPoint) is tied to it through the ModelViewAssociation; the name is the
    /// label shown on the canvas and kept in step with it on rename.
    /// </summary>
    public class InspectionPoint
    {
        /// <summary>
        /// Gets or sets the label of the inspection point.
        /// </summary>
        public string Name { get; set; }
    }
}

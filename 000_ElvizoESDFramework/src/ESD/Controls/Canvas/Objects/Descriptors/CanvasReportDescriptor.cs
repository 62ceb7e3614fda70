namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Describes a report node; a canvas factory makes a <see cref="CanvasReportNode"/> from it.
    /// </summary>
    public class CanvasReportDescriptor : CanvasNodeDescriptor
    {
    }
}

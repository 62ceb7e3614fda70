namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A named watch point that sits on one end of a link.
    /// </summary>
    public interface ICanvasInspectionPoint : ICanvasObject
    {
    }
}

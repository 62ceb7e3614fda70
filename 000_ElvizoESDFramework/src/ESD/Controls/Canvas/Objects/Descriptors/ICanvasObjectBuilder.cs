namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Marks a class that turns an application's own node specifications into canvas node
    /// descriptors and asks an <see cref="ICanvasFactory"/> for the nodes.
    /// </summary>
    public interface ICanvasObjectBuilder
    {
    }
}

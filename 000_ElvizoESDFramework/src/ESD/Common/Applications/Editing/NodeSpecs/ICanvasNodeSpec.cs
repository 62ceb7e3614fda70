namespace Elvizo.ESD.Common.Applications.Editing.NodeSpecs
{
    /// <summary>
    /// What the toolbox hands to the canvas when a node is dragged onto it: the kind of node to build,
    /// named as in the catalog it comes from.
    /// </summary>
    public interface ICanvasNodeSpec
    {
        string Name { get; }
    }
}

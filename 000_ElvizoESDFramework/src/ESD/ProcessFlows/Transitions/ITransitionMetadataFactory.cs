namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// Makes the metadata of a new transition: its model with the starting condition, and its view.
    /// </summary>
    public interface ITransitionMetadataFactory
    {
        TransitionMetadata Create();
    }
}

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Builds the control an editing context shows its flow in.
    /// </summary>
    public interface IContainerControlBuilder
    {
        /// <summary>
        /// True when <see cref="Build"/> can make a container now.
        /// </summary>
        bool CanBuild();

        /// <summary>
        /// Makes a new, unparented container.
        /// </summary>
        IFlowUIContainer Build();
    }
}

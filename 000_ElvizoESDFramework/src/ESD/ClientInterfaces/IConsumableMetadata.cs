namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// Implemented by stage models that say whether their stage passes on the fields it takes in.
    /// </summary>
    public interface IConsumableMetadata
    {
        /// <summary>
        /// Gets a value indicating whether the fields reaching the stage's input are part of its
        /// output.
        /// </summary>
        bool ConsumeInput { get; }
    }
}

namespace Elvizo.ESD.Managers.Models
{
    /// <summary>
    /// The data behind a node's editor: what its view shows and edits.
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// The model's unique ID, under which <see cref="ModelManager"/> keeps it.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Loads the model's values.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Releases what the model holds; called when its node is removed.
        /// </summary>
        void Shutdown();
    }
}

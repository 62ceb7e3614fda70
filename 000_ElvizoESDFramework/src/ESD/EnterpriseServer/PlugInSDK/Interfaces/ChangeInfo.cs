namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// One changed item: its state before the change and after it. Original is null for an added
    /// item, Updated is null for a removed one.
    /// </summary>
    /// <typeparam name="T">Type of the changed item.</typeparam>
    public class ChangeInfo<T>
    {
        /// <summary>
        /// Gets or sets the item as it was before the change.
        /// </summary>
        public T Original { get; set; }

        /// <summary>
        /// Gets or sets the item as it is after the change.
        /// </summary>
        public T Updated { get; set; }
    }
}

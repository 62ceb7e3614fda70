namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A list of values of one item type.
    /// </summary>
    public class ListFieldType : FieldType
    {
        /// <summary>
        /// Gets or sets the type of the list's items.
        /// </summary>
        public IFieldType Item { get; set; }
    }
}

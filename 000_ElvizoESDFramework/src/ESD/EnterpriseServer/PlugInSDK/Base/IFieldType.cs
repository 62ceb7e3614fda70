namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// The data type of a field: a simple type (string, integer, date, ...), a list of an item
    /// type, or a schema (record) of fields.
    /// </summary>
    public interface IFieldType
    {
        /// <summary>
        /// Gets or sets the type's name, e.g. "integer", or the schema's name.
        /// </summary>
        string Name { get; set; }
    }
}

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A record type: a named set of fields.
    /// </summary>
    public class SchemaFieldType : FieldType
    {
        /// <summary>
        /// Gets or sets the record's fields, in order.
        /// </summary>
        public IField[] Fields { get; set; }
    }
}

using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// A named field of a port, schema or record: its name and its data type.
    /// </summary>
    public interface IField
    {
        /// <summary>
        /// Gets or sets the field's name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the field's data type (simple, list or schema).
        /// </summary>
        IFieldType FieldType { get; set; }

        /// <summary>
        /// Gets the CLR type that holds the field's values; null when the field has no type.
        /// </summary>
        Type Type { get; }
    }
}

using System;
using System.Linq;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A named field with a data type.
    /// </summary>
    public class Field : IField
    {
        /// <summary>
        /// Creates a field without name or type.
        /// </summary>
        public Field()
        {
        }

        /// <summary>
        /// Creates a field of the given name and type.
        /// </summary>
        public Field(string name, IFieldType fieldType)
        {
            Name = name;
            FieldType = fieldType;
        }

        /// <summary>
        /// Creates a deep copy of a field: its type, and the fields of any schema in it, are copied
        /// too, so the copy can be changed without changing the original.
        /// </summary>
        /// <param name="field">The field to copy.</param>
        public Field(IField field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            Name = field.Name;
            FieldType = CopyType(field.FieldType);
        }

        /// <summary>
        /// Gets or sets the field's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the field's data type.
        /// </summary>
        public IFieldType FieldType { get; set; }

        /// <summary>
        /// Gets the CLR type of the field's values: that of its simple type, the list or schema type
        /// itself for the others, null when the field has no type.
        /// </summary>
        public Type Type
        {
            get
            {
                SimpleFieldType simpleFieldType = FieldType as SimpleFieldType;
                if (simpleFieldType != null)
                {
                    return simpleFieldType.Type;
                }
                return FieldType == null ? null : FieldType.GetType();
            }
        }

        /// <summary>
        /// Returns the field's name.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }

        private static IFieldType CopyType(IFieldType fieldType)
        {
            IFieldType copy = fieldType;

            if (fieldType is SimpleFieldType)
            {
                copy = new SimpleFieldType(fieldType.Name);
            }
            else if (fieldType is ListFieldType)
            {
                copy = new ListFieldType
                {
                    Name = fieldType.Name,
                    Item = CopyType(((ListFieldType)fieldType).Item)
                };
            }
            else if (fieldType is SchemaFieldType)
            {
                IField[] fields = ((SchemaFieldType)fieldType).Fields;
                copy = new SchemaFieldType
                {
                    Name = fieldType.Name,
                    Fields = fields == null ? null : fields.Select(f => f == null ? null : (IField)new Field(f)).ToArray()
                };
            }

            return copy;
        }
    }
}

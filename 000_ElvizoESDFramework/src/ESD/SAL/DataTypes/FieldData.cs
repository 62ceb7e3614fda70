using System;
using System.Linq;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The XML form of a field: its name and type, with the item type of a list type and the fields of a schema type.
    /// </summary>
    [Serializable]
    public class FieldData
    {
        /// <summary>
        /// The field's name; empty for the item type of a list.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The type's name.
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }

        /// <summary>
        /// "simple", "list" or "schema".
        /// </summary>
        [XmlAttribute]
        public string kind { get; set; }

        /// <summary>
        /// The item type of a list type.
        /// </summary>
        public FieldData item { get; set; }

        /// <summary>
        /// The fields of a schema type.
        /// </summary>
        [XmlElement("field")]
        public FieldData[] fields { get; set; }

        private const string Simple = "simple";
        private const string ListKind = "list";
        private const string SchemaKind = "schema";

        /// <summary>
        /// The XML form of the field.
        /// </summary>
        public static FieldData FromField(IField field)
        {
            FieldData data = FromType(field.FieldType);
            data.name = field.Name;
            return data;
        }

        /// <summary>
        /// The field this XML form stands for.
        /// </summary>
        public Field ToField()
        {
            return new Field(name, ToType());
        }

        private static FieldData FromType(IFieldType fieldType)
        {
            FieldData data = new FieldData { kind = Simple };
            if (fieldType == null)
            {
                return data;
            }
            data.type = fieldType.Name;
            ListFieldType listType = fieldType as ListFieldType;
            SchemaFieldType schemaType = fieldType as SchemaFieldType;
            if (listType != null)
            {
                data.kind = ListKind;
                data.item = FromType(listType.Item);
            }
            else if (schemaType != null)
            {
                data.kind = SchemaKind;
                data.fields = schemaType.Fields == null ? null : schemaType.Fields.Select(FromField).ToArray();
            }
            return data;
        }

        private IFieldType ToType()
        {
            switch (kind)
            {
                case ListKind:
                    return new ListFieldType { Name = type, Item = item == null ? null : item.ToType() };
                case SchemaKind:
                    return new SchemaFieldType
                    {
                        Name = type,
                        Fields = fields == null ? null : fields.Select(data => (IField)data.ToField()).ToArray()
                    };
                default:
                    return type == null ? null : new SimpleFieldType(type);
            }
        }
    }
}

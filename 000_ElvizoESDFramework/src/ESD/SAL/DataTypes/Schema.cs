using System;
using System.Linq;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The fields of a port or interface.
    /// </summary>
    [Serializable]
    public class Schema
    {
        /// <summary>
        /// The schema's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The fields.
        /// </summary>
        [XmlIgnore]
        public FieldCollection fields { get; set; }

        /// <summary>
        /// The fields in their XML form; used by the XML serializer only.
        /// </summary>
        [XmlElement("field")]
        public FieldData[] FieldItems
        {
            get { return fields == null ? null : fields.Select(FieldData.FromField).ToArray(); }
            set { fields = value == null ? null : new FieldCollection(value.Select(data => (IField)data.ToField()).ToList()); }
        }

        /// <summary>
        /// Adds a field, creating the field list on first use.
        /// </summary>
        public void AddField(IField field)
        {
            if (fields == null)
            {
                fields = new FieldCollection();
            }
            fields.Add(field);
        }
    }
}

using System;
using System.Linq;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A data set a report template reads.
    /// </summary>
    [Serializable]
    public class DataSetDescriptor
    {
        /// <summary>
        /// The data set's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// Whether the data set must be connected.
        /// </summary>
        public bool required { get; set; }

        /// <summary>
        /// The data set's fields.
        /// </summary>
        [XmlIgnore]
        public Field[] fields { get; set; }

        /// <summary>
        /// The fields in their XML form; used by the XML serializer only.
        /// </summary>
        [XmlElement("field")]
        public FieldData[] FieldItems
        {
            get { return fields == null ? null : fields.Select(FieldData.FromField).ToArray(); }
            set { fields = value == null ? null : value.Select(data => data.ToField()).ToArray(); }
        }
    }
}

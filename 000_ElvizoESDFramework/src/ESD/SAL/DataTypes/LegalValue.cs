using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A value an option may take, with its label.
    /// </summary>
    [Serializable]
    public class LegalValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public string value { get; set; }

        /// <summary>
        /// The value's label.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The value (same as <see cref="value"/>).
        /// </summary>
        [XmlIgnore]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The value's label (same as <see cref="label"/>).
        /// </summary>
        [XmlIgnore]
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}

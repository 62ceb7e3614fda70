using System;
using System.Xml.Serialization;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A named value stored with a definition (a property, an option value or a report parameter).
    /// </summary>
    [Serializable]
    public class DefinitionProperty : IProperty
    {
        /// <summary>
        /// The property's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The property's value.
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// The property's name (same as <see cref="name"/>).
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The property's value (same as <see cref="value"/>).
        /// </summary>
        [XmlIgnore]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}

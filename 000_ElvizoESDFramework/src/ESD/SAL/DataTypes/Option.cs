using System;
using System.Xml.Serialization;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The definition of an option: name, label, default value and the values it may take.
    /// </summary>
    [Serializable]
    public class Option : ICloneable, IDataflowOption
    {
        /// <summary>
        /// The option's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The option's label.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The option's description.
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// The option's default value.
        /// </summary>
        public string defaultValue { get; set; }

        /// <summary>
        /// The values the option may take; empty for any value.
        /// </summary>
        public LegalValueCollection legalValues { get; set; }

        /// <summary>
        /// Whether the option can be read.
        /// </summary>
        [XmlAttribute]
        public bool readable { get; set; }

        /// <summary>
        /// Whether the option can be written.
        /// </summary>
        [XmlAttribute]
        public bool writeable { get; set; }

        /// <summary>
        /// The option's name (same as <see cref="name"/>).
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The option's label (same as <see cref="label"/>).
        /// </summary>
        [XmlIgnore]
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        /// The option's default value (same as <see cref="defaultValue"/>).
        /// </summary>
        [XmlIgnore]
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// The values the option may take (same as <see cref="legalValues"/>).
        /// </summary>
        [XmlIgnore]
        public LegalValueCollection LegalValues
        {
            get { return legalValues; }
            set { legalValues = value; }
        }

        /// <summary>
        /// A copy of the option with its own list of legal values.
        /// </summary>
        public object Clone()
        {
            Option copy = (Option)MemberwiseClone();
            if (legalValues != null)
            {
                copy.legalValues = new LegalValueCollection();
                foreach (LegalValue legalValue in legalValues)
                {
                    copy.legalValues.Add(new LegalValue { value = legalValue.value, label = legalValue.label });
                }
            }
            return copy;
        }
    }
}

using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A parameter of a report template.
    /// </summary>
    [Serializable]
    public class ReportTemplateParameter
    {
        /// <summary>
        /// The parameter's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The class name of the parameter's value.
        /// </summary>
        [XmlAttribute]
        public string valueClassname { get; set; }
    }
}

using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A report template the server offers.
    /// </summary>
    [Serializable]
    public class ReportTemplateDescriptor
    {
        /// <summary>
        /// The template's name.
        /// </summary>
        [XmlAttribute]
        public string reportName { get; set; }

        /// <summary>
        /// The template's type.
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }

        /// <summary>
        /// Whether the template has its own query.
        /// </summary>
        public bool hasEmbeddedQuery { get; set; }

        /// <summary>
        /// The tables the template reads.
        /// </summary>
        public string[] tablenames { get; set; }

        /// <summary>
        /// The template's parameters.
        /// </summary>
        public ReportTemplateParameter[] parameters { get; set; }

        /// <summary>
        /// The data sets the template reads, one report port each.
        /// </summary>
        public DataSetDescriptor[] dataSets { get; set; }
    }
}

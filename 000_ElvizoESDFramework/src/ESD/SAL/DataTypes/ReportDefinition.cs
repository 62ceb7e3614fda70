using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A report of a stored dataflow.
    /// </summary>
    [Serializable]
    public class ReportDefinition
    {
        /// <summary>
        /// The report's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The report's name.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The name of the report template.
        /// </summary>
        public string reportTemplateName { get; set; }

        /// <summary>
        /// The output format.
        /// </summary>
        public string outputFormat { get; set; }

        /// <summary>
        /// The tablespace the report reads.
        /// </summary>
        public string tablespaceId { get; set; }

        /// <summary>
        /// The data source connection the report reads, if any.
        /// </summary>
        public string dataSourceConnectionName { get; set; }

        /// <summary>
        /// Whether the template's own query is used.
        /// </summary>
        public bool useEmbeddedQuery { get; set; }

        /// <summary>
        /// The parameter values.
        /// </summary>
        public DefinitionProperty[] parameters { get; set; }

        /// <summary>
        /// The channels feeding the report.
        /// </summary>
        public ReportInput[] reportInputs { get; set; }
    }
}

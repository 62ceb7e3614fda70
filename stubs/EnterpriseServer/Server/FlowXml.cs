// Stands in for the enterprise server's export file format: flows written and read with XmlSerializer over the SAL data types.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// Writes flows as export files hold them (a "dataflow" or "process_flow" root element with an
    /// "id" attribute, which the program's import reads) and reads them back; also copies a flow
    /// by writing and reading it, so stored flows never share objects with the callers.
    /// </summary>
    public static class FlowXml
    {
        private static readonly XmlSerializer dataflowSerializer = Create(typeof(DataflowDefinition), "dataflow");

        private static readonly XmlSerializer processFlowSerializer = Create(typeof(ProcessFlowDefinition), "process_flow");

        private static XmlSerializer Create(Type type, string rootName)
        {
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            XmlAttributes id = new XmlAttributes();
            id.XmlAttribute = new XmlAttributeAttribute("id");
            overrides.Add(type, "ID", id);
            return new XmlSerializer(type, overrides, new Type[0], new XmlRootAttribute(rootName), null);
        }

        /// <summary>
        /// The XML of the dataflow.
        /// </summary>
        public static string Write(DataflowDefinition dataflow)
        {
            return Write(dataflowSerializer, dataflow);
        }

        /// <summary>
        /// The XML of the process flow.
        /// </summary>
        public static string Write(ProcessFlowDefinition processFlow)
        {
            return Write(processFlowSerializer, processFlow);
        }

        /// <summary>
        /// The dataflow the XML holds.
        /// </summary>
        public static DataflowDefinition ReadDataflow(string xml)
        {
            return (DataflowDefinition)Read(dataflowSerializer, xml);
        }

        /// <summary>
        /// The process flow the XML holds.
        /// </summary>
        public static ProcessFlowDefinition ReadProcessFlow(string xml)
        {
            return (ProcessFlowDefinition)Read(processFlowSerializer, xml);
        }

        /// <summary>
        /// A deep copy of the dataflow; null stays null.
        /// </summary>
        public static DataflowDefinition Copy(DataflowDefinition dataflow)
        {
            return dataflow == null ? null : ReadDataflow(Write(dataflow));
        }

        /// <summary>
        /// A deep copy of the process flow; null stays null.
        /// </summary>
        public static ProcessFlowDefinition Copy(ProcessFlowDefinition processFlow)
        {
            return processFlow == null ? null : ReadProcessFlow(Write(processFlow));
        }

        /// <summary>
        /// A deep copy of any value the serializer can write; null stays null.
        /// </summary>
        public static T CopyOf<T>(T value) where T : class
        {
            if (value == null)
            {
                return null;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T)Read(serializer, Write(serializer, value));
        }

        private static string Write(XmlSerializer serializer, object value)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                serializer.Serialize(writer, value);
            }
            return builder.ToString();
        }

        private static object Read(XmlSerializer serializer, string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new ArgumentException("There is no flow XML.", "xml");
            }
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}

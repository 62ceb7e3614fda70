// Stands in for the enterprise server's catalogs (stages, report templates, field types, settings): the data file ServerData.xml shipped beside the stand-in.
using System;
using System.IO;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// What the server knows before anything is stored: its stage, report template and field type
    /// catalogs and its system settings, read from ServerData.xml.
    /// </summary>
    [Serializable]
    [XmlRoot("serverData")]
    public class ServerData
    {
        /// <summary>
        /// The name of the data file beside the assembly.
        /// </summary>
        public const string FileName = "ServerData.xml";

        /// <summary>
        /// The label of the root folder the server starts with.
        /// </summary>
        [XmlAttribute]
        public string rootFolder { get; set; }

        /// <summary>
        /// The system-wide number of malformed records after which a job stops.
        /// </summary>
        [XmlAttribute]
        public long maximumMalformedRecords { get; set; }

        /// <summary>
        /// The stage kinds.
        /// </summary>
        [XmlArrayItem("stage")]
        public StageDescriptor[] stages { get; set; }

        /// <summary>
        /// The report templates.
        /// </summary>
        [XmlArrayItem("template")]
        public ReportTemplateDescriptor[] reportTemplates { get; set; }

        /// <summary>
        /// The system-wide report configuration.
        /// </summary>
        public ReportConfiguration reportConfiguration { get; set; }

        /// <summary>
        /// The field types.
        /// </summary>
        [XmlArrayItem("type")]
        public ServerFieldType[] types { get; set; }

        /// <summary>
        /// The system-wide type-conversion settings.
        /// </summary>
        public ServerConversionSettings conversion { get; set; }

        /// <summary>
        /// The locales the server supports.
        /// </summary>
        [XmlArrayItem("locale")]
        public LocaleDescriptor[] locales { get; set; }

        /// <summary>
        /// The remote servers.
        /// </summary>
        [XmlArrayItem("server")]
        public RemoteServerDescriptor[] remoteServers { get; set; }

        /// <summary>
        /// The data source connections reports can read.
        /// </summary>
        [XmlArrayItem("connection")]
        public string[] dataSources { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ServerData));

        /// <summary>
        /// Reads the data file.
        /// </summary>
        public static ServerData Load(string path)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                return (ServerData)serializer.Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// A field type of the data file: its name, the types its values convert to, and the type
    /// names listed under it.
    /// </summary>
    [Serializable]
    public class ServerFieldType
    {
        /// <summary>
        /// The type's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The names, space-separated, of the types its values convert to.
        /// </summary>
        [XmlAttribute]
        public string convertsTo { get; set; }

        /// <summary>
        /// The type names listed under this one.
        /// </summary>
        [XmlElement("child")]
        public string[] children { get; set; }
    }

    /// <summary>
    /// The system-wide type-conversion settings of the data file.
    /// </summary>
    [Serializable]
    public class ServerConversionSettings
    {
        public string DefaultAction { get; set; }
        public string DatePattern { get; set; }
        public string TimePattern { get; set; }
        public string DateTimePattern { get; set; }
        public string WholesPattern { get; set; }
        public string DecimalsPattern { get; set; }
        public Locale Locale { get; set; }
        public string NullActionString { get; set; }
        public string NullActionBoolean { get; set; }
        public string NullActionNumeric { get; set; }
        public string NullActionDates { get; set; }
        public string DefaultBooleanValue { get; set; }
        public string DefaultDateValue { get; set; }
        public string DefaultTimeValue { get; set; }
        public string DefaultDateTimeValue { get; set; }
        public string DefaultIntegerValue { get; set; }
        public string DefaultLongValue { get; set; }
        public string DefaultFloatValue { get; set; }
        public string DefaultDoubleValue { get; set; }
        public string DefaultBigDecimalValue { get; set; }
        public string DefaultStringValue { get; set; }
    }
}

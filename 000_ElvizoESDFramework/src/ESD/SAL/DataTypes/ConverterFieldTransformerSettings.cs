using System;
using System.IO;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The settings of a "converter" field transformer: one field's type change.
    /// </summary>
    [Serializable]
    public class ConverterFieldTransformerSettings
    {
        /// <summary>
        /// The field whose type changes.
        /// </summary>
        [XmlAttribute]
        public string FieldName { get; set; }

        /// <summary>
        /// The type name before the change.
        /// </summary>
        [XmlAttribute]
        public string FromType { get; set; }

        /// <summary>
        /// The type name after the change.
        /// </summary>
        [XmlAttribute]
        public string ToType { get; set; }

        /// <summary>
        /// The pattern the conversion uses.
        /// </summary>
        [XmlAttribute]
        public string Pattern { get; set; }

        /// <summary>
        /// The locale the conversion uses.
        /// </summary>
        public Locale Locale { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConverterFieldTransformerSettings));

        /// <summary>
        /// Reads settings from their XML; null or empty text gives empty settings.
        /// </summary>
        public static ConverterFieldTransformerSettings CreateSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return new ConverterFieldTransformerSettings();
            }
            using (StringReader reader = new StringReader(settings))
            {
                return (ConverterFieldTransformerSettings)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes settings as XML.
        /// </summary>
        public static string SerializeSettings(ConverterFieldTransformerSettings settings)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, settings);
                return writer.ToString();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The settings of a "columnMapping" field transformer: the field renames.
    /// </summary>
    [Serializable]
    public class ColumnMappingFieldTransformerSettings
    {
        /// <summary>
        /// The renames.
        /// </summary>
        public List<ColumnMapping> ColumnMappings { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ColumnMappingFieldTransformerSettings));

        /// <summary>
        /// Creates settings without renames.
        /// </summary>
        public ColumnMappingFieldTransformerSettings()
        {
            ColumnMappings = new List<ColumnMapping>();
        }

        /// <summary>
        /// Reads settings from their XML; null or empty text gives settings without renames.
        /// </summary>
        public static ColumnMappingFieldTransformerSettings CreateSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return new ColumnMappingFieldTransformerSettings();
            }
            using (StringReader reader = new StringReader(settings))
            {
                return (ColumnMappingFieldTransformerSettings)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes settings as XML.
        /// </summary>
        public static string SerializeSettings(ColumnMappingFieldTransformerSettings settings)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, settings);
                return writer.ToString();
            }
        }
    }
}
